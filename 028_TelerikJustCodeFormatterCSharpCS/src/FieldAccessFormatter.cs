/*
 * Applies spacing to the nodes it is given through a spacing aspect formatter built on
 * MethodInvocationSpaceProvider. It overrides only Space, so wrapping is left to the base class.
 */
namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
    using Telerik.JustCode.CommonLanguageModel.Core;
    using Telerik.JustCode.Formatter.Common;
    using Telerik.JustCode.Formatter.Common.Spacing;
    using Telerik.JustCode.CodeStyleSettings.CSharp;
    using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing;
    using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Wrapping;
    using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectFormatters;

    internal class FieldAccessFormatter : CSCodeSegmentFormatter
    {
        private readonly SpacingAspectFormatter<CSharpCodeStyleSettings> spacingFormatter;

        public FieldAccessFormatter(Model model, CSCodeFormatter formatter)
            : base(model, formatter)
        {
            spacingFormatter = new SpacingAspectFormatter<CSharpCodeStyleSettings>(new MethodInvocationSpaceProvider(), new CSharpSpacesHelper());
        }

        /// <summary>
        /// The ast and maintainer arguments are not used here; all spacing goes through the
        /// formatter's current FormatOperationContext.
        /// </summary>
        public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            var context = formatter.FormatOperationContext;
            spacingFormatter.Format(node, context);
        }
    }
}
