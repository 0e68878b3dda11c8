/*
 * Sets spacing around commas in CSS code segments. A single spacing aspect formatter is built once
 * per instance with the comma spaces provider and the CSS spaces helper. It is then applied to
 * each node passed to Space. Other formatting passes are not overridden here.
 */
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectProviders.NewLines;
using Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectProviders.Spacing;
using Telerik.JustCode.Formatter.General;

namespace Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters
{
    internal class CommaFormatter : CssCodeSegmentFormatter
    {
        private readonly SpacingAspectFormatter<CssBasedLanguagesCodeStyleSettings> spacesFormatter;

        public CommaFormatter(Model model, CssCodeFormatter formatter)
            : base(model, formatter)
        {
            spacesFormatter = new SpacingAspectFormatter<CssBasedLanguagesCodeStyleSettings>(new CommaSpacesProvider(), new CssSpacesHelper());
        }

        public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            // The context is taken from the shared formatter on every call, so the spacing
            // reflects whatever settings it currently holds.
            spacesFormatter.Format(node, formatter.FormatOperationContext);
        }
    }
}
