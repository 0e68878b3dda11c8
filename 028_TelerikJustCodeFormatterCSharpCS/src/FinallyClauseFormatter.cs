/*
 * Sets line breaks for a clause node exported as "FinallyClause". Operate forces a break before
 * the last child when it is a block, then wraps between the preceding sister and the clause
 * according to the FinallyNewline setting.
 */
using Telerik.JustCode.CommonLanguageModel.Core;
using System.ComponentModel.Composition;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters {
    [Export("FinallyClause", typeof(CSCodeSegmentFormatter))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    internal class FinallyClauseFormatter : CSCodeSegmentFormatter {
        public FinallyClauseFormatter(Model model, CSCodeFormatter formatter) : base(model, formatter) {            
        }

        protected internal override void Operate(SyntaxTree ast, Node node, CSCodeFormattingActions codeFormattingActions) {
            // When the last child is a block, the node must have at least two children, since the
            // one before it is read too.
            if (ast.IsBlockNode(ast.GetChildNode(node, ast.GetChildCount(node) - 1))) {
                codeFormattingActions.Wrap(ast.GetChildNode(node, ast.GetChildCount(node) - 2), ast.GetChildNode(node, ast.GetChildCount(node) - 1), true);
            }                        
            codeFormattingActions.Wrap(ast.GetLeftSisterNode(node), node, CurrentSettings.NewLines.FinallyNewline);            
        }
    }
}
