/*
 * Formats CSS-family variable declarations with two aspect formatters built once per instance: one
 * for spacing around colons and semicolons, one for line breaks. Both take the context from the
 * shared CssCodeFormatter at call time, so they use the settings of the current format operation.
 * For Less settings, the new-line pass can also run the spacing pass.
 */
namespace Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters
{
    using Telerik.JustCode.CodeStyleSettings.Common;
    using Telerik.JustCode.CodeStyleSettings.General;
    using Telerik.JustCode.CodeStyleSettings.Less;
    using Telerik.JustCode.CommonLanguageModel.Core;
    using Telerik.JustCode.Formatter.Common;
    using Telerik.JustCode.Formatter.Common.NewLines;
    using Telerik.JustCode.Formatter.Common.Spacing;
    using Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectFormatters;
    using Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectProviders.NewLines;
    using Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectProviders.Spacing;

    internal class VariableDeclarationFormatter : CssCodeSegmentFormatter
    {
        /// <summary>
        /// Built with the colon and semicolon provider, so spacing is handled only around those two
        /// tokens.
        /// </summary>
        private readonly SpacingAspectFormatter<CssBasedLanguagesCodeStyleSettings> spacesFormatter;
        private readonly NewLineAspectFormatter<CssBasedLanguagesCodeStyleSettings> newLineFormatter;

        public VariableDeclarationFormatter(Model model, CssCodeFormatter formatter)
            : base(model, formatter)
        {
            this.spacesFormatter = new SpacingAspectFormatter<CssBasedLanguagesCodeStyleSettings>(new ColonAndSemicolonSpacesProvider(), new CssSpacesHelper());
            // Unlike the spacing formatter, the new-line formatter is also given the owning
            // formatter.
            this.newLineFormatter = new NewLineAspectFormatter<CssBasedLanguagesCodeStyleSettings>(new VariableDeclarationNewLinesProvider(), this.formatter, new CssNewLinesHelper());
        }

        public override void NewLine(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            var context = this.formatter.FormatOperationContext;
            this.newLineFormatter.Format(node, context, false);
            // The check must come first because the settings are then cast to
            // LessCodeStyleSettings. Spacing is added only when the option to format variable
            // declarations in one line is true.
            if (AspectFormatterInteropHelper.IsLessCodeStyleSettings(context))
            {
                if ((bool)(LearnableCodeStyleOption<bool>)((LessCodeStyleSettings)context.Settings).NewLines.FormatVariableDeclarationInOneLineOption)
                {
                    this.spacesFormatter.Format(node, context);
                }
            }
        }

        public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            // Runs for every settings type, with no option check.
            this.spacesFormatter.Format(node, this.formatter.FormatOperationContext);
        }
    }
}
