/*
 * Formats media rules: brace positions for the rule and for each direct child rule set,
 * indentation, new lines after the rule and spacing around braces. Format places the rule's own
 * braces with the media-rule provider, then each direct RuleSet child's braces with the block
 * provider. Both brace formatters share one interop helper built from this instance. Indent
 * applies the rule's brace indentation first; Less settings then fall back to the base
 * indentation, while CSS settings indent only the direct rule-set children. NewLine acts only when
 * the next sibling node is real and is not an opening brace.
 */
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.BracePositions;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectFormatters;
using Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectProviders.BracePositions;
using Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectProviders.NewLines;
using Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectProviders.Spacing;
using Telerik.JustCode.Formatter.General;

namespace Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters
{
    internal class MediaRuleFormatter : CssCodeSegmentFormatter
    {
        /// <summary>
        /// Built from this formatter and shared by both brace position formatters.
        /// </summary>
        private readonly AspectFormatterInteropHelper aspectFormatterInteropHelper;
        private readonly BracePositionAspectFormatter<CssBasedLanguagesCodeStyleSettings> bracePositionFormatter;
        private readonly BracePositionAspectFormatter<CssBasedLanguagesCodeStyleSettings> ruleSetBracePositionFormatter;
        private readonly NewLineAspectFormatter<CssBasedLanguagesCodeStyleSettings> newLineFormatter;
        
        public MediaRuleFormatter(Model model, CssCodeFormatter formatter)
            : base(model, formatter)
        {
            aspectFormatterInteropHelper = new AspectFormatterInteropHelper(this);

            bracePositionFormatter = new BracePositionAspectFormatter<CssBasedLanguagesCodeStyleSettings>(
                                                    new MediaRuleBracePositionProvider(),
                                                    aspectFormatterInteropHelper);

            ruleSetBracePositionFormatter = new BracePositionAspectFormatter<CssBasedLanguagesCodeStyleSettings>(
                                                    new BlockBracePositionProvider(),
                                                    aspectFormatterInteropHelper);

            newLineFormatter = new NewLineAspectFormatter<CssBasedLanguagesCodeStyleSettings>(new RuleSetNewLinesProvider(), this.formatter, new CssNewLinesHelper());
        }

        public override void Format(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node)
        {
            var operationContext = formatter.FormatOperationContext;
            // The media rule's own braces are positioned before those of the rule sets it
            // contains.
            bracePositionFormatter.Format(node, operationContext);

            // Only direct children are checked; rule sets nested deeper are not reached by this
            // loop.
            foreach (Node childNode in ast.GetChildNodes(node))
            {
                if (ast.GetSyntaxTag(childNode) == Syntax.Tag.Css.RuleSet)
                {
                    ruleSetBracePositionFormatter.Format(childNode, operationContext);
                }
            }
        }

        public override void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, System.Action<int, int, int> updateRegionIndentation)
        {
            var operationContext = formatter.FormatOperationContext;
            bracePositionFormatter.Indent(node, operationContext, updateRegionIndentation);

            // Less settings use the base indentation for the rule body instead of the per-rule-set
            // loop below.
            if (AspectFormatterInteropHelper.IsLessCodeStyleSettings(operationContext))
            {
                base.Indent(ast, maintainer, node, updateRegionIndentation);
            }
            else
            {
                foreach (Node childNode in ast.GetChildNodes(node))
                {
                    if (ast.GetSyntaxTag(childNode) == Syntax.Tag.Css.RuleSet)
                    {
                        ruleSetBracePositionFormatter.Indent(childNode, operationContext, updateRegionIndentation);
                    }
                }
            }
        }

        public override void NewLine(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            var operationContext = formatter.FormatOperationContext;
            // Despite its name, this holds the node to the right of the rule, not its parent.
            var parentNode = ast.GetRightSisterNode(node);

            // Node.None, a synthetic node or an opening brace to the right all skip the line
            // break; for example, when the next token is an open brace, no new line is inserted.
            if (parentNode != Node.None && 
                !ast.IsSyntheticNode(parentNode) &&
                ast.GetSyntaxTag(parentNode) != Syntax.Tag.OpenBrace)
            {
                newLineFormatter.Format(node, operationContext, false);
            }
        }

        public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            // A new spacing formatter with the braces provider is built on every call rather than
            // held in a field like the other formatters.
            var spaceFormatter = new SpacingAspectFormatter<CssBasedLanguagesCodeStyleSettings>(new BracesSpacesProvider(), new CssSpacesHelper());
            spaceFormatter.Format(node, formatter.FormatOperationContext);
        }      
    } 
}
