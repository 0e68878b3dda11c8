/*
 * Formats function expressions with three aspect formatters: line breaks come from a
 * function-expression new-lines provider, spaces from a function-expression spaces provider, and
 * comma spacing from the shared comma provider. The Space pass only applies function spacing. The
 * NewLine pass places breaks first. When Less settings keep function expressions on one line, it
 * then also applies function spacing and formats the first comma among the node's direct children.
 * All three formatters are built once per instance and take the parent formatter's operation
 * context at call time.
 */
using System.Linq;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.Less;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectFormatters;
using Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectProviders.Spacing;
using Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectProviders.NewLines;
using Telerik.JustCode.Formatter.General;

namespace Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters
{
    internal class FunctionExpressionFormatter : CssCodeSegmentFormatter
    {
        private readonly SpacingAspectFormatter<CssBasedLanguagesCodeStyleSettings> spacesFunctionsFormatter;
        private readonly SpacingAspectFormatter<CssBasedLanguagesCodeStyleSettings> spacesCommaFormatter;
        private readonly NewLineAspectFormatter<CssBasedLanguagesCodeStyleSettings> newLineFormatter;

        public FunctionExpressionFormatter(Model model, CssCodeFormatter formatter)
            : base(model, formatter)
        {
            this.spacesFunctionsFormatter =
                new SpacingAspectFormatter<CssBasedLanguagesCodeStyleSettings>(new FunctionExpressionSpacesProvider(),
                                                        new CssSpacesHelper());

            this.spacesCommaFormatter = 
                new SpacingAspectFormatter<CssBasedLanguagesCodeStyleSettings>(new CommaSpacesProvider(), 
                                                        new CssSpacesHelper());

            this.newLineFormatter = new NewLineAspectFormatter<CssBasedLanguagesCodeStyleSettings>(new FunctionExpressionNewLinesProvider(),
                                                                                    this.formatter,
                                                                                    new CssNewLinesHelper());
        }

        public override void NewLine(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            var operationContext = formatter.FormatOperationContext;
            // Breaks are placed before any one-line spacing, so the spacing steps below run after
            // the new-line aspect has processed the node.
            newLineFormatter.Format(node, operationContext, false);
                
            if (AspectFormatterInteropHelper.IsLessCodeStyleSettings(operationContext) &&
                ((LessCodeStyleSettings)operationContext.Settings).NewLines.FormatFunctionExpressionInOneLineOption)
            {
                spacesFunctionsFormatter.Format(node, operationContext);
                // Only direct children tagged as comma operators are selected; commas nested
                // deeper in the expression are not found by this query.
                var invocationArguments = operationContext.Ast.GetChildNodes(node)
                                                            .Where(x => operationContext.Ast.GetSyntaxTag(x) == Syntax.Tag.Operator.Comma);
                
                // With no comma child, nothing is formatted. With two comma children, only the
                // first is passed to the comma formatter and the second is not visited here.
                if(invocationArguments.Any())
                {
                    spacesCommaFormatter.Format(invocationArguments.First(), operationContext);
                }
            }
        }

        public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            // This pass runs whatever the language, but it never formats commas; comma spacing
            // happens only in the Less one-line path of NewLine.
            spacesFunctionsFormatter.Format(node, formatter.FormatOperationContext);
        }
    }
}
