namespace Telerik.JustCode.BaseClassLibraryExtensions
{
    /// <summary>
    /// The argument checks called on the argument itself.
    /// </summary>
    public static class ArgumentExtensions
    {
        public static void MustNotBeNull(this object value, string name)
        {
            Argument.MustNotBeNull(value, name);
        }
    }
}
