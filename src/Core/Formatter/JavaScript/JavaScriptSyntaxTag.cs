using Telerik.JustCode.LanguageFrontend.JavaScript;

namespace Telerik.JustCode.Formatter.JavaScript
{
    /// <summary>
    /// Syntax tags of the JavaScript code tree under the names of the spacing and new-line providers.
    /// </summary>
    internal static class JavaScriptSyntaxTag
    {
        public const int ArgumentComma = JSTags.Comma;
        public const int AssignToken = JSTags.Assign;
        public const int CatchKeyword = JSTags.CatchKeyword;
        public const int CloseBracketToken = JSTags.CloseBracket;
        public const int CloseParenthesesToken = JSTags.CloseParenthesis;
        public const int DoStatement = JSTags.DoWhileStatement;
        public const int OpenBraceToken = JSTags.OpenBrace;
        public const int OpenBracketToken = JSTags.OpenBracket;
        public const int OpenParenthesesToken = JSTags.OpenParenthesis;
        public const int WhileKeyword = JSTags.WhileKeyword;
    }
}
