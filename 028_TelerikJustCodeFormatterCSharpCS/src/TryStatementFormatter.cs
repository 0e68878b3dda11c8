/*
 * Formats try statements by asking the wrapping actions to wrap the first two children. All other
 * formatting is inherited from the base formatter.
 */
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
    internal class TryStatementFormatter : CSCodeSegmentFormatter
    {
        public TryStatementFormatter(Model model, CSCodeFormatter formatter)
            : base(model, formatter)
        {
        }

        protected internal override void Operate(SyntaxTree ast, Node node, CSCodeFormattingActions codeFormattingActions)
        {
            codeFormattingActions.Wrap(ast.GetChildNode(node, 0), ast.GetChildNode(node, 1), true);
        }
    }
}
