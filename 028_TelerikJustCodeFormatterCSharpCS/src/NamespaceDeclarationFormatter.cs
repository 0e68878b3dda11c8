/*
 * Formats a namespace declaration. Operate requests wrapping between the node's last two children
 * and sets the blank lines that separate it from the nearest preceding sibling that is not a
 * view-state member. NewLine delegates line-break placement to a new-line aspect formatter built
 * on TypeDeclarationNewLinesProvider.
 */
using System.Ext;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Diagnostics;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectFormatters;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.NewLines;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
    internal class NamespaceDeclarationFormatter : CSCodeSegmentFormatter
    {
        private readonly NewLineAspectFormatter<CSharpCodeStyleSettings> newLineFormatter;

        public NamespaceDeclarationFormatter(Model model, CSCodeFormatter formatter) : base(model, formatter)
        {
            this.newLineFormatter = new NewLineAspectFormatter<CSharpCodeStyleSettings>(
                new TypeDeclarationNewLinesProvider(),
                this.formatter,
                new CSharpNewLinesHelper());
        }

        protected internal override void Operate(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, CSCodeFormattingActions codeFormattingActions)
        {
            // The last two children are used, so the node must have at least two. The option is
            // passed as a fixed true rather than read from settings.
            codeFormattingActions.Wrap(ast.GetChildNode(node, ast.GetChildCount(node) - 2), ast.GetChildNode(node, ast.GetChildCount(node) - 1),
                                       (LearnableBoolCodeStyleOption) true);
            var viewStateNode = maintainer.GetLeftSisterNode(ast, node);
            // Walks left past view-state member declarations so that the blank-line rule applies
            // to the nearest other sibling.
            while (viewStateNode != Node.None && ast.GetSyntaxTag(viewStateNode) == (int) CSSyntaxTag.ViewStateMemberDeclaration)
            {
                viewStateNode = maintainer.GetLeftSisterNode(ast, viewStateNode);
            }

            // The adjustment happens only when such a sibling exists and AreNodesLinesValid
            // accepts both nodes.
            if (viewStateNode != Node.None && this.AreNodesLinesValid(viewStateNode, node, ast, maintainer))
            {
                var regLine = this.ExistsRegionLine(viewStateNode, node, ast, maintainer);
                // Continues only when the region check returns a definite false. A null or true
                // result skips the blank-line adjustment.
                if (regLine.GetValueOrDefault() == false && regLine.HasValue)
                {
                    var emptyLinesCount = this.EmptyLinesCount(viewStateNode, node, ast, maintainer);
                    // Because HasValue is already required, this fires for any known count other
                    // than one. Setting both the minimum and the maximum to 1 forces exactly one
                    // empty line, so a count of 0 or 3 becomes 1 and a null count is left alone.
                    if (emptyLinesCount.HasValue && (emptyLinesCount.Value != 1 || !emptyLinesCount.HasValue))
                    {
                        codeFormattingActions.MinEmptyLines(viewStateNode, node, 1);
                        codeFormattingActions.MaxEmptyLines(viewStateNode, node, 1);
                    }
                }
            }
        }

        public override void NewLine(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            newLineFormatter.Format(node, this.formatter.FormatOperationContext, false);
        }
    }
}
