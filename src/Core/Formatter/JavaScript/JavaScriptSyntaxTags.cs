/*
 * Each constant copies a JSTags value, so code written against these names compares the syntax
 * tags of the JavaScript tree directly.
 */
using Telerik.JustCode.LanguageFrontend.JavaScript;

namespace Telerik.JustCode.Formatter.JavaScript
{
    /// <summary>
    /// Syntax tags of the JavaScript code tree under the names of the wrapping providers.
    /// </summary>
    internal static class JavaScriptSyntaxTags
    {
        public const int BraceSet_Close = JSTags.CloseBrace;
        public const int BraceSet_Open = JSTags.OpenBrace;
        /// <summary>
        /// COMMA and Comma are equal, as are the three close-parenthesis names and the three
        /// open-parenthesis names, so a switch over these constants can hold only one of each group
        /// as a case label.
        /// </summary>
        public const int COMMA = JSTags.Comma;
        public const int CloseParen = JSTags.CloseParenthesis;
        public const int Comma = JSTags.Comma;
        public const int CommaOperatorExpression = JSTags.CommaExpression;
        public const int ExpressionStatement = JSTags.ExpressionStatement;
        public const int OpenParen = JSTags.OpenParenthesis;
        public const int PARENTHESISCLOSE = JSTags.CloseParenthesis;
        public const int PARENTHESISOPEN = JSTags.OpenParenthesis;
        public const int Parenthesis_Close = JSTags.CloseParenthesis;
        public const int Parenthesis_Open = JSTags.OpenParenthesis;
        public const int Semicolon = JSTags.Semicolon;
        public const int VariableStatement = JSTags.VariableStatement;
    }
}
