/*
 * Holds a settable snapshot span for a JustCode adornment and always reports edge-inclusive
 * tracking, so insertions at either edge grow the span.
 */
using System;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Tagging;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
	public class VsTextAdornmentTag : IJustCodeAdornmentTag
	{
		#region Public Properties

		public SnapshotSpan Span { get; set; }

		public SpanTrackingMode SpanTrackingMode 
		{
			get { return SpanTrackingMode.EdgeInclusive; }
		}
		#endregion
	}
}
