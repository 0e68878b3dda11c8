namespace Telerik.JustCode.CommonSettings
{
    /// <summary>
    /// The languages whose text the typing assistance has the engine format as it is typed.
    /// </summary>
    public enum VsFormatterLanguage
    {
        CSharp,
        VB,
        JavaScript,
        Less
    }
}
