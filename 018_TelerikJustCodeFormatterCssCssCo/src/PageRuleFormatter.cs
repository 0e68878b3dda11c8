/*
 * Formats a page rule block. Format places braces through a page-rule brace provider. Indent
 * adjusts brace indentation and, under Less settings only, also runs the base indentation for the
 * block. NewLine inserts line breaks only when a real, non-whitespace node follows the rule. Space
 * applies brace spacing. The line-break provider is the rule-set one, so page rules and rule sets
 * follow the same new-line settings.
 */
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common.BracePositions;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectFormatters;
using Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectProviders.BracePositions;
using Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectProviders.NewLines;
using Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectProviders.Spacing;

namespace Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters
{
    using Telerik.JustCode.Formatter.Common;

    internal class PageRuleFormatter : CssCodeSegmentFormatter
    {
        /// <summary>
        /// Positions the opening and closing braces and also drives their indentation.
        /// </summary>
        private readonly BracePositionAspectFormatter<CssBasedLanguagesCodeStyleSettings> bracePositionFormatter;
        private readonly NewLineAspectFormatter<CssBasedLanguagesCodeStyleSettings> newLineFormatter;
        private readonly SpacingAspectFormatter<CssBasedLanguagesCodeStyleSettings> bracesSpacesFormatter;

        public PageRuleFormatter(Model model, CssCodeFormatter formatter)
            : base(model, formatter)
        {
            // The interop helper receives this formatter instance, which connects the brace
            // formatter back to the current segment formatter.
            bracePositionFormatter = new BracePositionAspectFormatter<CssBasedLanguagesCodeStyleSettings>(new PageRuleBracePositionProvider(), new AspectFormatterInteropHelper(this));
            newLineFormatter = new NewLineAspectFormatter<CssBasedLanguagesCodeStyleSettings>(new RuleSetNewLinesProvider(), this.formatter, new CssNewLinesHelper());
            bracesSpacesFormatter = new SpacingAspectFormatter<CssBasedLanguagesCodeStyleSettings>(new BracesSpacesProvider(), new CssSpacesHelper());
        }

        /// <summary>
        /// Only brace placement happens here; line breaks and spacing are left to NewLine and
        /// Space.
        /// </summary>
        public override void Format(SyntaxTree ast, FormatModificationsMaintainer maintainer, Telerik.JustCode.CommonLanguageModel.Core.Node node)
        {
            var context = formatter.FormatOperationContext;

            // code style options
            this.bracePositionFormatter.Format(node, context);
        }

        public override void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, System.Action<int, int, int> updateRegionIndentation)
        {
            var context = formatter.FormatOperationContext;

            // code style options
            bracePositionFormatter.Indent(node, context, updateRegionIndentation);

            // With Less settings we should format its children.
            if (context.IsLessCodeStyleSettings())
            {
                // Under non-Less settings, only the brace formatter adjusts indentation and the
                // base indentation step is skipped.
                base.Indent(ast, maintainer, node, updateRegionIndentation);
            }
        }

        public override void NewLine(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            var context = formatter.FormatOperationContext;
            // Node.None means the page rule is the last sibling, so there is nothing after it to
            // separate with a line break.
            var rightSister = ast.GetRightSisterNode(node);
            // A synthetic sibling or one that is already whitespace also suppresses the line
            // break, so new lines are added only before real following content.
            if (rightSister != Node.None && !ast.IsSyntheticNode(rightSister) && ast.GetSyntaxTag(rightSister) != CssSyntaxTree.Tags.WhiteSpace)
            {
                newLineFormatter.Format(node, context);
            }
        }

        public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            this.bracesSpacesFormatter.Format(node, formatter.FormatOperationContext);
        }
    }
}
