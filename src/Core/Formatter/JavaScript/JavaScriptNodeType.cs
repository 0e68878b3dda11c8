using Telerik.JustCode.LanguageFrontend.JavaScript;

namespace Telerik.JustCode.Formatter.JavaScript
{
    /// <summary>
    /// Syntax tags of the JavaScript code tree under the names of the block formatter. A block is the body of its parent construct; Then and Else are the if statement, whose children hold the two branches, and FunctionBlockStatement is the function. The block of a switch statement is the expression list of its case labels.
    /// </summary>
    internal static class JavaScriptNodeType
    {
        public const int BreakStatement = JSTags.BreakStatement;
        public const int CaseLabel = JSTags.CaseLabel;
        public const int CatchClause = JSTags.CatchClause;
        public const int DefaultLabel = JSTags.DefaultLabel;
        public const int DoWhileStatement = JSTags.DoWhileStatement;
        public const int Else = JSTags.IfStatement;
        public const int ExpressionList = JSTags.Block;
        public const int FinallyClause = JSTags.FinallyClause;
        public const int ForStatement = JSTags.ForStatement;
        public const int ForeachStatement = JSTags.ForeachStatement;
        public const int FunctionBlockStatement = JSTags.Function;
        public const int Semicolon = JSTags.Semicolon;
        public const int SwitchStatement = JSTags.SwitchStatement;
        public const int Then = JSTags.IfStatement;
        public const int TryStatement = JSTags.TryStatement;
        public const int WhileStatement = JSTags.WhileStatement;
        public const int WithStatement = JSTags.WithStatement;
    }
}
