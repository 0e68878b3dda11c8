/*
 * Carries one structural-highlighting block to the adornment layer. Type and Kind steer the
 * factory's shape and colour, and the span is tracked edge-inclusively, so text typed at either
 * boundary extends it.
 */
using System;
using Microsoft.VisualStudio.Text.Tagging;
using Telerik.JustCode.VS10Integration.Editor.Tagging;
using Microsoft.VisualStudio.Text;
using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.StructuralHighlighting.UI
{
	public class StructuralHighlightingTag : IJustCodeAdornmentTag
	{
		public CodeSpan CodeSpan { get; set; }

		public FilePath FilePath { get; set; }

		public StructuralHighlightingType Type { get; set; }

		public StructuralHighlightingKind Kind { get; set; }

		public SnapshotSpan Span { get; set; }

		public SpanTrackingMode SpanTrackingMode
		{
			get { return SpanTrackingMode.EdgeInclusive; }
		}
	}
}
