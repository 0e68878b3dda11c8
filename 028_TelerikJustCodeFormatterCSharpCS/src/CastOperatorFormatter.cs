/*
 * Formats a cast operator node in two steps. Operate requests a wrap between the next-to-last
 * child and the last child when that last child is a parenthesized expression. NewLine adds line
 * breaks after the node through a new-line aspect formatter built on the method new-lines
 * provider, but only when a suitable following sibling exists.
 */
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.NewLines;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Wrapping;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
    class CastOperatorFormatter : CSCodeSegmentFormatter
    {
        private readonly NewLineAspectFormatter<CSharpCodeStyleSettings> newLineFormatter;

        public CastOperatorFormatter(Model model, CSCodeFormatter formatter)
            : base(model, formatter)
        {
            this.newLineFormatter = new NewLineAspectFormatter<CSharpCodeStyleSettings>(new MethodNewLinesProvider(),
                                                                            this.formatter,
                                                                            new CSharpNewLinesHelper());
        }

        protected internal override void Operate(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, CSCodeFormattingActions codeFormattingActions)
        {
            // Children are read by index from the end: the last child is tested, and when it is
            // parenthesized it is paired with the child just before it.
            if (ast.GetSyntaxTag(ast.GetChildNode(node, ast.GetChildCount(node) - 1)) == SyntaxTag.ParenthesizedExpression)
            {
                var parenthesizedExpression = ast.GetChildNode(node, ast.GetChildCount(node) - 1);
                codeFormattingActions.Wrap(ast.GetChildNode(node, ast.GetChildCount(node) - 2), parenthesizedExpression, true);
            }
        }

        public override void NewLine(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            FormatOperationContext<CSharpCodeStyleSettings> context = formatter.FormatOperationContext;

            Node semicolon = ast.GetRightSisterNode(node);
            // Beyond the synthetic and switch-label checks, the sibling must also exist in the
            // text, so a sibling that the tree holds but the source lacks gets no new line.
            if (semicolon != Node.None && !ast.IsSyntheticNode(semicolon) && ast.DoesTextuallyExist(semicolon, true) && ast.GetSyntaxTag(semicolon) != SyntaxTag.SwitchLabel)
            {
                newLineFormatter.Format(node, context, false);
            }
        }
    }
}
