/*
 * Lays out a catch clause. Operate requests wraps inside the clause and before it, and Space
 * applies catch-clause spacing through a spacing aspect formatter built on a catch-clause
 * provider.
 */
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.Formatter.Common;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
    class CatchClauseFormatter : CSCodeSegmentFormatter
    {
        private readonly SpacingAspectFormatter<CSharpCodeStyleSettings> spacingFormatter;

        public CatchClauseFormatter(Model model, CSCodeFormatter formatter)
            : base(model, formatter)
        {
            this.spacingFormatter = new SpacingAspectFormatter<CSharpCodeStyleSettings>(new CatchClauseSpacesProvider(),
                                                                             new CSharpSpacesHelper());
        }

        protected internal override void Operate(SyntaxTree ast, Node node, CSCodeFormattingActions codeFormattingActions)
        {
            // When the last child is a block, a wrap is requested between it and the preceding
            // child.
            if (ast.IsBlockNode(ast.GetChildNode(node, ast.GetChildCount(node) - 1)))
            {
                codeFormattingActions.Wrap(ast.GetChildNode(node, ast.GetChildCount(node) - 2), ast.GetChildNode(node, ast.GetChildCount(node) - 1), true);
            }

            // Always requested: whether the catch starts on a new line after its left sibling, the
            // try block or an earlier catch, follows the CatchNewline setting.
            codeFormattingActions.Wrap(ast.GetLeftSisterNode(node), node, CurrentSettings.NewLines.CatchNewline);
        }

        public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            var context = this.formatter.FormatOperationContext;
            spacingFormatter.Format(node, context);
        }
    }
}
