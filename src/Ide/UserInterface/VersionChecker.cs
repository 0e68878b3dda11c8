namespace Telerik.JustCode.UserInterface
{
    /// <summary>
    /// The version of the product, as the version of the IDE-side assembly.
    /// </summary>
    public static class VersionChecker
    {
        public static string CurrentJustCodeVersionName
        {
            get { return typeof(VersionChecker).Assembly.GetName().Version.ToString(); }
        }
    }
}
