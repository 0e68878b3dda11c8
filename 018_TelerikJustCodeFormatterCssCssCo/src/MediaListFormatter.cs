/*
 * Sets spacing inside media lists. Each Space call runs a colon and semicolon spacing formatter,
 * then a parenthesis spacing formatter, on the same node, and both use the shared operation
 * context. The parenthesis formatter takes its counts from the selector parenthesis settings
 * through ParenthesisSpacesProvider, so parentheses in media lists follow those settings.
 */
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectProviders.Spacing;
using Telerik.JustCode.Formatter.General;

namespace Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters
{
    internal class MediaListFormatter : CssCodeSegmentFormatter
    {
        private readonly SpacingAspectFormatter<CssBasedLanguagesCodeStyleSettings> colonSpacesFormatter;
        private readonly SpacingAspectFormatter<CssBasedLanguagesCodeStyleSettings> parenthesisSpacesFormatter;

        public MediaListFormatter(Model model, CssCodeFormatter formatter)
            : base(model, formatter)
        {
            colonSpacesFormatter = new SpacingAspectFormatter<CssBasedLanguagesCodeStyleSettings>(new ColonAndSemicolonSpacesProvider(), new CssSpacesHelper());
            parenthesisSpacesFormatter = new SpacingAspectFormatter<CssBasedLanguagesCodeStyleSettings>(new ParenthesisSpacesProvider(), new CssSpacesHelper());
        }

        public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            var operationContext = formatter.FormatOperationContext;
            colonSpacesFormatter.Format(node, operationContext);

            // ParenthesisSpacesProvider returns null for any node that is not a left or right
            // parenthesis, so this call sets no spacing for other nodes.
            parenthesisSpacesFormatter.Format(node, operationContext);
        }
    }
}
