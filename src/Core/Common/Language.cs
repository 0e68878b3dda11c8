namespace Telerik.JustCode.Common
{
    /// <summary>
    /// The languages that have a code style page.
    /// </summary>
    public enum Language
    {
        CSharp,
        VisualBasic,
        JavaScript,
        Css,
        Less,
        Html,
        Xml,
        Xaml,
        Razor,
    }
}
