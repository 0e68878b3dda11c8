using Telerik.JustCode.LanguageFrontend.Css;

namespace Telerik.JustCode.Formatter.Css
{
    /// <summary>
    /// Construct tags of the CSS code tree.
    /// </summary>
    internal static class CssNodeTypes
    {
        public const int Declaration = CssTags.Declaration;
    }
}
