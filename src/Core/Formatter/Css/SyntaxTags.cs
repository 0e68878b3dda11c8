using Telerik.JustCode.LanguageFrontend.Css;

namespace Telerik.JustCode.Formatter.Css
{
    /// <summary>
    /// Token and construct tags of the CSS and LESS code tree shared by both languages.
    /// </summary>
    internal static class SyntaxTags
    {
        public const int TG_COLON = CssTags.Colon;
        public const int TG_SEMICOLON = CssTags.Semicolon;
        public const int TG_COMMA = CssTags.Comma;
        public const int TG_LPAREN = CssTags.LeftParen;
        public const int TG_RPAREN = CssTags.RightParen;
        public const int TG_PLUS = CssTags.Plus;
        public const int TG_MINUS = CssTags.Minus;
        public const int TG_MULT = CssTags.Multiply;
        public const int TG_DIV = CssTags.Divide;
        public const int TG_LT = CssTags.LessThan;
        public const int TG_GT = CssTags.GreaterThan;

        /// <summary>The value of a declaration or of a variable.</summary>
        public const int TG_ASSIGNMENT_STATEMENT = CssTags.Assignment;
    }
}
