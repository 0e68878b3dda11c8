/*
 * Anonymous methods are handled only by requesting a wrap between the second-to-last and last
 * child of the node, with true passed along. This assumes at least two children.
 */
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
    internal class AnonymousMethodFormatter: CSCodeSegmentFormatter
    {
        public AnonymousMethodFormatter(Model model, CSCodeFormatter formatter)
            : base(model, formatter)
        {
        }
		
        protected internal override void Operate(SyntaxTree ast, Node node, CSCodeFormattingActions codeFormattingActions)
        {
            codeFormattingActions.Wrap.Invoke(ast.GetChildNode(node, ast.GetChildCount(node) - 2), ast.GetChildNode(node, ast.GetChildCount(node) - 1), true);
        }
    }
}
