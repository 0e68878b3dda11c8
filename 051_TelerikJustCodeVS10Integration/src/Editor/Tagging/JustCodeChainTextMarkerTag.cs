/*
 * Marker tag that points at the "JustCode Chain Marker" format and carries its own snapshot span.
 */
using System;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Tagging;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
	internal class JustCodeChainTextMarkerTag : TextMarkerTag, IJustCodeTextMarkerTag
	{
		public JustCodeChainTextMarkerTag()
			: base("JustCode Chain Marker")
		{

		}

		public SnapshotSpan Span
		{
			get;
			set;
		}

		public SpanTrackingMode SpanTrackingMode
		{
			// Edge-inclusive tracking makes the span grow over text typed at either end.
			get { return SpanTrackingMode.EdgeInclusive; }
		}
	}
}
