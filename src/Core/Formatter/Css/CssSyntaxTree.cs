using Telerik.JustCode.LanguageFrontend.Css;

namespace Telerik.JustCode.Formatter.Css
{
    /// <summary>
    /// Tags of the CSS and LESS code tree.
    /// </summary>
    internal static class CssSyntaxTree
    {
        internal static class Tags
        {
            /// <summary>No node of the tree has it: whitespace is not a node.</summary>
            public const int WhiteSpace = CssTags.WhiteSpace;

            public const int MixinGuardCondition = CssTags.GuardCondition;
        }
    }
}
