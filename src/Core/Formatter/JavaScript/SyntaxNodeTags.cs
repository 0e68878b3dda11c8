using Telerik.JustCode.LanguageFrontend.JavaScript;

namespace Telerik.JustCode.Formatter.JavaScript
{
    /// <summary>
    /// Syntax tags of the JavaScript expressions and statements under the names of the infix and if formatters.
    /// </summary>
    internal static class SyntaxNodeTags
    {
        public const int AssignmentExpression = JSTags.Assignment;
        public const int ExpressionStatement = JSTags.ExpressionStatement;
        public const int IfStatement = JSTags.IfStatement;
        public const int InfixExpression = JSTags.InfixExpression;
        public const int TernaryExpression = JSTags.TernaryExpression;
    }
}
