/*
 * Applies the C# conditional-operator spacing rules. Space hands the node and the shared format
 * context to a SpacingAspectFormatter configured with the conditional-operator spaces provider,
 * and every other step is inherited from CSCodeSegmentFormatter.
 */
using System.ComponentModel.Composition;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing;
namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
	[PartCreationPolicy(CreationPolicy.NonShared)]
	[Export("ConditionalOperator", typeof(CSCodeSegmentFormatter))]
	[Version(2014, 3, 1022)]
	internal class ConditionalOperatorFormatter : CSCodeSegmentFormatter
	{
		private readonly SpacingAspectFormatter<CSharpCodeStyleSettings> spacingFormatter;
		public ConditionalOperatorFormatter(Model model, CSCodeFormatter formatter) : base(model, formatter)
		{
			this.spacingFormatter = new SpacingAspectFormatter<CSharpCodeStyleSettings>(new OperatorConditionalOperatorSpacesProvider(), new CSharpSpacesHelper());
		}
		/// <summary>
		/// The context is read from the owning CSCodeFormatter on each call, not cached.
		/// </summary>
		public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
		{
			FormatOperationContext<CSharpCodeStyleSettings> formatOperationContext = this.formatter.FormatOperationContext;
			this.spacingFormatter.Format(node, formatOperationContext);
		}
	}
}
