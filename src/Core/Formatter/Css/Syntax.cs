using Telerik.JustCode.LanguageFrontend.Css;

namespace Telerik.JustCode.Formatter.Css
{
    /// <summary>
    /// Syntax tags of the CSS and LESS code tree, grouped as the formatter reads them.
    /// </summary>
    internal static class Syntax
    {
        internal static class Tag
        {
            public const int OpenBrace = CssTags.OpenBrace;

            internal static class Css
            {
                public const int RuleSet = CssTags.RuleSet;
            }

            internal static class Operator
            {
                /// <summary>Values separated by commas (the commas are its children).</summary>
                public const int Comma = CssTags.CommaExpression;
            }

            internal static class Parenthesis
            {
                public const int LeftParen = CssTags.LeftParen;

                public const int RightParen = CssTags.RightParen;
            }
        }
    }
}
