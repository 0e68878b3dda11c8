/*
 * Lists the JavaScript syntax tags under the formatter's names. Each equals a JSTags value, so it
 * compares directly with the int that GetSyntaxTag returns, which the JavaScript code formatter
 * uses to pick a segment formatter for a node. Being consts, the values are fixed into the reading
 * code at compile time, so a change in JSTags reaches that code only when it is rebuilt.
 */
using Telerik.JustCode.LanguageFrontend.JavaScript;

namespace Telerik.JustCode.Formatter.JavaScript
{
    /// <summary>
    /// Syntax tags of the JavaScript constructs that have a segment formatter.
    /// </summary>
    internal static class JSSyntax
    {
        public const int Arguments = JSTags.Arguments;
        public const int ArrayArguments = JSTags.ArrayArguments;
        public const int ArrayInitializer = JSTags.ArrayInitializer;
        public const int Assignment = JSTags.Assignment;
        public const int Block = JSTags.Block;
        public const int BreakStatement = JSTags.BreakStatement;
        public const int CastOperator = JSTags.CastOperator;
        public const int CatchClause = JSTags.CatchClause;
        public const int CompilationUnit = JSTags.CompilationUnit;
        public const int DoWhileStatement = JSTags.DoWhileStatement;
        public const int ExpressionStatement = JSTags.ExpressionStatement;
        public const int FinallyClause = JSTags.FinallyClause;
        public const int ForStatement = JSTags.ForStatement;
        public const int ForeachStatement = JSTags.ForeachStatement;
        public const int IfStatement = JSTags.IfStatement;
        public const int InfixExpression = JSTags.InfixExpression;
        public const int LabeledStatement = JSTags.LabeledStatement;
        /// <summary>
        /// Same value as EG.MemberAccess, so either name matches the same nodes.
        /// </summary>
        public const int MemberAccess = JSTags.MemberAccess;
        public const int ObjectInitializer = JSTags.ObjectInitializer;
        public const int ParametersList = JSTags.ParametersList;
        public const int ParanthesizedExpression = JSTags.ParenthesizedExpression;
        public const int SwitchStatement = JSTags.SwitchStatement;
        public const int TryStatement = JSTags.TryStatement;
        /// <summary>
        /// Maps to JSTags.VariableStatement, so a check against this name matches variable
        /// statement nodes.
        /// </summary>
        public const int VariablesDeclaration = JSTags.VariableStatement;
        public const int WhileStatement = JSTags.WhileStatement;
        public const int WithStatement = JSTags.WithStatement;
    }
}
