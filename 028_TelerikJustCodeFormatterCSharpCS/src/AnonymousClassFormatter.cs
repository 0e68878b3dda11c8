/*
 * Formats anonymous class nodes through three aspect formatters that share one interop helper:
 * brace positions, spacing and wrapping. Format places braces and Space applies spacing. Indent
 * adjusts brace indentation only inside the indentation area. Wrap acts only when the wrapping
 * provider reports the node needs wrapping. It then re-places and re-indents braces with a
 * differently configured brace provider, and pre-wraps and wraps the members. UnWrap runs the
 * inherited unwrapping before the aspect-level one.
 */
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectFormatters;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.BracePositions;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Wrapping;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.BracePositions;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.Common.Wrapping;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
	
	internal class AnonymousClassFormatter : CSCodeSegmentFormatter
	{
		private readonly SpacingAspectFormatter<CSharpCodeStyleSettings> spacingFormatter;

		private readonly WrappingAspectFormatter<CSharpCodeStyleSettings> wrappingFormatter;

		private readonly AnonymousClassBracePositionProvider bracePositionProvider;

		private readonly BracePositionAspectFormatter<CSharpCodeStyleSettings> bracePositionFormatter;

		/// <summary>
		/// Built from this formatter and handed to both the wrapping and the brace-position
		/// formatter. Its IndentationSize also feeds the wrap check in Wrap.
		/// </summary>
		private readonly AspectFormatterInteropHelper aspectFormatterInteropHelper;

		public AnonymousClassFormatter(Model model, CSCodeFormatter formatter)
			: base(model, formatter)
		{
			this.aspectFormatterInteropHelper = new AspectFormatterInteropHelper(this);
			this.wrappingFormatter = new WrappingAspectFormatter<CSharpCodeStyleSettings>(new AnonymousClassWrappingProvider(), this.aspectFormatterInteropHelper);
			this.spacingFormatter = new SpacingAspectFormatter<CSharpCodeStyleSettings>(new AnonymousClassSpacesProvider(), new CSharpSpacesHelper());
			// This default-constructed provider serves Format and Indent. Wrap builds its own
			// provider with both constructor flags set to true.
			this.bracePositionProvider = new AnonymousClassBracePositionProvider();
			this.bracePositionFormatter = new BracePositionAspectFormatter<CSharpCodeStyleSettings>(bracePositionProvider, this.aspectFormatterInteropHelper);
		}

		public override void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, System.Action<int, int, int> updateIndentation)
		{
			if (formatter.IsInIndentationArea(node))
			{
				// Only nodes inside the indentation area get brace indentation. The inherited
				// Indent runs in every case.
				this.bracePositionFormatter.Indent(node, this.formatter.FormatOperationContext, updateIndentation);
			}
			base.Indent(ast, maintainer, node, updateIndentation);
		}

		public override void Wrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, IndentationMaintainer indentations, System.Action<Node, IndentationMaintainer> wrapFunction)
		{
			var formatOpeationContext = this.formatter.FormatOperationContext;
			if (this.wrappingFormatter.WrappingProvider.DoesSegmentNodeNeedWrapping(node, formatOpeationContext, this.aspectFormatterInteropHelper.IndentationSize))
			{
				// For wrapped nodes, braces are placed and indented with this provider first. Only
				// then are members pre-wrapped and wrapped, so wrapping sees the new brace layout.
				var bracePositionProvider = new AnonymousClassBracePositionProvider(true, true);
				var bracePositionFormatter = new BracePositionAspectFormatter<CSharpCodeStyleSettings>(bracePositionProvider, this.aspectFormatterInteropHelper);

				bracePositionFormatter.Format(node, formatOpeationContext);
				// Indentation updates go straight to the context's indentation maintainer, not to
				// the indentations argument.
				bracePositionFormatter.Indent(node, formatOpeationContext, formatOpeationContext.IndentationsMaintainer.UpdateIndentation);

				this.wrappingFormatter.PreWrap(node, formatOpeationContext);
				this.wrappingFormatter.Wrap(node, formatOpeationContext);
			}

			// The inherited Wrap runs whether or not this node was wrapped.
			base.Wrap(ast, maintainer, node, indentations, wrapFunction);
		}

		public override void UnWrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, IndentationMaintainer indentations, System.Action<Node, IndentationMaintainer> wrapFunction)
		{
			var formatOpeationContext = this.formatter.FormatOperationContext;

			// Inherited unwrapping runs first. Then the wrapping aspect undoes wrapping on this
			// node using the given indentations.
			base.UnWrap(ast, maintainer, node, indentations, wrapFunction);

			this.wrappingFormatter.UnWrap(node, formatOpeationContext, indentations);
		}

		/// <summary>
		/// Only brace positions are handled here. Spacing and wrapping come through Space and Wrap.
		/// </summary>
		public override void Format(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node)
		{
			var formatOpeationContext = this.formatter.FormatOperationContext;
			this.bracePositionFormatter.Format(node, formatOpeationContext);
		}

		public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
		{
			var formatOpeationContext = this.formatter.FormatOperationContext;
			this.spacingFormatter.Format(node, formatOpeationContext);
		}
	}
}
