/*
 * Formats property declarations in two passes. The NewLine pass places line breaks through the
 * declaration new-lines provider. The Space pass sets spaces around colons and semicolons. When
 * Less settings ask for property declarations on one line, the NewLine pass also applies the colon
 * and semicolon spacing right away. Both aspect formatters are created once per instance and read
 * the shared formatter's operation context on each call.
 */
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
    internal class DeclarationFormatter : CssCodeSegmentFormatter
    {
        private readonly NewLineAspectFormatter<CssBasedLanguagesCodeStyleSettings> newLineFormatter;
        private readonly SpacingAspectFormatter<CssBasedLanguagesCodeStyleSettings> spacesFormatter;

        public DeclarationFormatter(Model model, CssCodeFormatter formatter)
            : base(model, formatter)
        {
            newLineFormatter = new NewLineAspectFormatter<CssBasedLanguagesCodeStyleSettings>(new DeclarationNewLinesProvider(), this.formatter, new CssNewLinesHelper());
            spacesFormatter = new SpacingAspectFormatter<CssBasedLanguagesCodeStyleSettings>(new ColonAndSemicolonSpacesProvider(), new CssSpacesHelper());
        }

        public override void NewLine(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            var operationContext = formatter.FormatOperationContext;
            // New lines are handled before the optional spacing step below.
            newLineFormatter.Format(node, operationContext, false);

            // The cast is reached only when the Less check succeeds, because && stops on false.
            // With CSS settings, declaration spacing is applied only by the Space pass. The option
            // is read from formatter.CurrentSettings, while the check uses the operation context.
            if (AspectFormatterInteropHelper.IsLessCodeStyleSettings(operationContext) &&
                ((LessCodeStyleSettings)formatter.CurrentSettings).NewLines.FormatPropertyDeclarationInOneLineOption)
            {
                spacesFormatter.Format(node, formatter.FormatOperationContext);
            }
        }

        public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            spacesFormatter.Format(node, formatter.FormatOperationContext);
        }
    }
}
