/*
 * Formats do-while statements, reading their parts by child position: child 1 is treated as the
 * loop body and child 2 is checked for the while keyword. Indent shifts a non-block body that
 * starts on its own line one indentation level deeper than the statement, then always defers to
 * the base indentation. Operate requests wraps between the children, and Space and NewLine pass
 * the node to spacing and new-line aspect formatters built from do-while providers. All steps read
 * settings and indentation state from the shared formatter's FormatOperationContext.
 */
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.NewLines;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing;
using Telerik.Settings;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
    internal class DoWhileStatementFormatter : CSCodeSegmentFormatter
    {
        private SpacingAspectFormatter<CSharpCodeStyleSettings> spacingFormatter;
        private NewLineAspectFormatter<CSharpCodeStyleSettings> newLineFormatter;

        public DoWhileStatementFormatter(Model model, CSCodeFormatter formatter)
            : base(model, formatter)
        {
            this.spacingFormatter = new SpacingAspectFormatter<CSharpCodeStyleSettings>(
                new DoWhileStatementSpacesProvider(), new CSharpSpacesHelper());
            this.newLineFormatter = new NewLineAspectFormatter<CSharpCodeStyleSettings>(
                new DoStatementNewLinesProvider(), this.formatter, new CSharpNewLinesHelper());
        }

        public override void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, System.Action<int, int, int> updateIndentationAtLine)
        {
            // Nodes outside the indentation area get no body adjustment, but base.Indent below
            // still runs for them.
            if (this.formatter.IsInIndentationArea(node))
            {
                int startLineForParentNode = maintainer.GetStartLine(ast, node);
                Node nodeToIndent = ast.GetChildNode(node, 1);
                int startLineForChildNode = maintainer.GetStartLine(ast, nodeToIndent);
                int endLineForChildNode = maintainer.GetEndLine(ast, nodeToIndent);

                // Block bodies and bodies on the same line as the statement's start keep their
                // current indentation.
                if (!ast.IsBlockNode(nodeToIndent) && startLineForChildNode != startLineForParentNode)
                {
                    int indentationOfParent = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(startLineForParentNode);
                    int oldIndentationSize = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(startLineForChildNode);
                    // The value passed is the difference between the target and the current
                    // indentation, not the target itself. For example, with the parent at 8, an
                    // IndentationSize of 4 and the body at 2, it is 8 + 4 - 2 = 10. It is applied
                    // to every line from the body's start line to its end line.
                    int newIndentationSize = indentationOfParent + this.IndentationSize - oldIndentationSize;
                    updateIndentationAtLine.Invoke(startLineForChildNode, endLineForChildNode, newIndentationSize);
                }
            }

            base.Indent(ast, maintainer, node, updateIndentationAtLine);
        }

        protected internal override void Operate(SyntaxTree ast, Node node, CSCodeFormattingActions codeFormattingActions)
        {
            // When the body is a block, a wrap between child 0 and the body is requested with a
            // fixed true flag.
            if (ast.IsBlockNode(ast.GetChildNode(node, 1)))
                codeFormattingActions.Wrap.Invoke(ast.GetChildNode(node, 0), ast.GetChildNode(node, 1), true);

            // The wrap before while is requested only when child 2 is the while keyword and the
            // body's tag is Statement. Whether it is on then depends on the WhileNewLine setting.
            if (ast.IsKeywordNode(ast.GetChildNode(node, 2)) &&
                ast.GetSyntaxTag(ast.GetChildNode(node, 2)) == SyntaxType.WhileKeyword &&
                ast.GetSyntaxTag(ast.GetChildNode(node, 1)) == SyntaxType.Statement)
            {
                codeFormattingActions.Wrap.Invoke(ast.GetChildNode(node, 1), ast.GetChildNode(node, 2), CurrentSettings.NewLines.WhileNewLine);
            }
        }

        public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            var formatContext = this.formatter.FormatOperationContext;
            this.spacingFormatter.Format(node, formatContext);
        }

        public override void NewLine(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            FormatOperationContext<CSharpCodeStyleSettings> formatOperationContext = this.formatter.FormatOperationContext;
            // Unlike the delegate formatter, new-line rules are applied here with no check on
            // neighbouring nodes.
            this.newLineFormatter.Format(node, formatOperationContext, false);
        }
    }
}
