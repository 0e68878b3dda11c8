using Telerik.JustCode.LanguageFrontend.Css;

namespace Telerik.JustCode.Formatter.Css
{
    /// <summary>
    /// Construct tags of the LESS code tree.
    /// </summary>
    internal static class LessNodeType
    {
        public const int CssRuleset = CssTags.RuleSet;

        public const int MixinParameter = CssTags.MixinParameters;
    }
}
