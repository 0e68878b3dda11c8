/*
 * Formats lambda expressions for spacing only. Space hands each node to an aspect formatter that
 * combines the lambda-operator spacing provider with the C# spacing helper. Indentation, wrapping
 * and new lines are not overridden, so the base class behaviour applies.
 */
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing;
using Model = Telerik.JustCode.CommonLanguageModel.Core.Model;
using Node = Telerik.JustCode.CommonLanguageModel.Core.Node;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
    internal class LambdaExpressionFormatter : CSCodeSegmentFormatter
    {
        private readonly SpacingAspectFormatter<CSharpCodeStyleSettings> spacingFormatter;

        public LambdaExpressionFormatter(Model model, CSCodeFormatter formatter)
            : base(model, formatter)
        {
            this.spacingFormatter = new SpacingAspectFormatter<CSharpCodeStyleSettings>
                (
                    new OperatorLambdaSpacesProvider(),
                    new CSharpSpacesHelper()
                );
        }

        /// <summary>
        /// The format context is fetched from the owning formatter on each call rather than stored
        /// in a field.
        /// </summary>
        public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            FormatOperationContext<CSharpCodeStyleSettings> context = this.formatter.FormatOperationContext;
            this.spacingFormatter.Format(node, context);
        }
    }
}
