using Telerik.JustCode.LanguageFrontend.JavaScript;

namespace Telerik.JustCode.Formatter.JavaScript
{
    /// <summary>
    /// Syntax tags of the JavaScript code tree under the names of the arguments and variable wrapping providers.
    /// </summary>
    internal static class SyntaxTag
    {
        public const int CloseParenthesis = JSTags.CloseParenthesis;
        public const int Comma = JSTags.Comma;
        public const int OpenParenthesis = JSTags.OpenParenthesis;
        public const int VariableDeclarationNode = JSTags.VariableDeclarator;
    }
}
