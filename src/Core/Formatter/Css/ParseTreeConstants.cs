using Telerik.JustCode.LanguageFrontend.Css;

namespace Telerik.JustCode.Formatter.Css
{
    /// <summary>
    /// Token tags of the CSS and LESS code tree read by the brace spacing.
    /// </summary>
    internal static class ParseTreeConstants
    {
        public const int OPEN_CURLY_BRACE = CssTags.OpenBrace;
    }
}
