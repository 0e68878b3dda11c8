/*
 * Applies the constructor new-line rules for the three constructor kinds it is exported for, and
 * inherits spacing, indentation and wrapping from CSCodeSegmentFormatter.
 */
using System.ComponentModel.Composition;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.NewLines;
namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
	[PartCreationPolicy(CreationPolicy.NonShared)]
	[Export("ConstructorMethod", typeof(CSCodeSegmentFormatter))]
	[Export("ModuleConstructorMethod", typeof(CSCodeSegmentFormatter))]
	[Export("StaticConstructorMethod", typeof(CSCodeSegmentFormatter))]
	[Version(2014, 3, 1022)]
	internal class ConstructorFormatter : CSCodeSegmentFormatter
	{
		private readonly NewLineAspectFormatter<CSharpCodeStyleSettings> newLineFormatter;
		public ConstructorFormatter(Model model, CSCodeFormatter formatter) : base(model, formatter)
		{
			this.newLineFormatter = new NewLineAspectFormatter<CSharpCodeStyleSettings>(new ConstructorNewLinesProvider(), this.formatter, new CSharpNewLinesHelper());
		}
		public override void NewLine(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
		{
			FormatOperationContext<CSharpCodeStyleSettings> formatOperationContext = this.formatter.FormatOperationContext;
			// The new-line rules run only when the constructor has a following sibling that is not
			// synthetic and does not have tag 151. A constructor without such a sibling gets no
			// new-line changes from this method.
			Node rightSisterNode = ast.GetRightSisterNode(node);
			if (rightSisterNode != Node.None && !ast.IsSyntheticNode(rightSisterNode) && ast.GetSyntaxTag(rightSisterNode) != 151)
			{
				this.newLineFormatter.Format(node, formatOperationContext, false);
			}
		}
	}
}
