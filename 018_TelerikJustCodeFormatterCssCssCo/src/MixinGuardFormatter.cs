/*
 * Formats a Less mixin guard node. Line breaks come from a guard-specific new-line provider. When
 * the guard's format-on-single-line option is on, comma spacing is then applied to each direct
 * child tagged as a guard condition. Both aspect formatters are built once in the constructor and
 * read the shared operation context from the owning CSS formatter at call time.
 */
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.Less;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectFormatters;
using Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectProviders.NewLines;
using Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectProviders.Spacing;

namespace Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters
{
    using System.Collections.Generic;
    using Telerik.JustCode.Formatter.Common;

    internal class MixinGuardFormatter : CssCodeSegmentFormatter
    {
        /// <summary>
        /// Comma spacing rules; they are run on the individual condition nodes under the guard,
        /// never on the guard node itself.
        /// </summary>
        private readonly SpacingAspectFormatter<CssBasedLanguagesCodeStyleSettings> commaSpacesFormatter;
        private readonly NewLineAspectFormatter<CssBasedLanguagesCodeStyleSettings> newLineFormatter;

        public MixinGuardFormatter(Model model, CssCodeFormatter formatter)
            : base(model, formatter)
        {
            commaSpacesFormatter = new SpacingAspectFormatter<CssBasedLanguagesCodeStyleSettings>(new CommaSpacesProvider(), new CssSpacesHelper());
            newLineFormatter = new NewLineAspectFormatter<CssBasedLanguagesCodeStyleSettings>(
                new MixinGuardNewLinesProvider(), this.formatter, new CssNewLinesHelper());
        }

        public override void NewLine(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            var context = formatter.FormatOperationContext;

            // Line breaks for the guard are applied first and unconditionally, before the
            // single-line option is consulted.
            newLineFormatter.Format(node, context);

            var formatOnSingleLineOptionValue = MixinGuardNewLinesProvider.GetFormatOnSingleLineOptionValue(context);
            if (formatOnSingleLineOptionValue)
            {
                // Only the direct children of the guard are visited, so conditions nested deeper
                // are not reached by this loop.
                IEnumerable<Node> allConditions = context.Ast.GetChildNodes(node);
                foreach (var condition in allConditions)
                {
                    var tag = context.Ast.GetSyntaxTag(condition);
                    switch (tag)
                    {
                        // Children with any other syntax tag fall through the switch and get no
                        // comma spacing.
                        case CssSyntaxTree.Tags.MixinGuardCondition:
                            commaSpacesFormatter.Format(condition, context);
                            break;
                    }
                }
            }
        }
    }
}
