/*
 * Marker tag for the "JustCode Read Usage" format. It carries a snapshot span that is set after it
 * is built.
 */
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Tagging;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
	internal class JustCodeReadUsageMarkerTag : TextMarkerTag, IJustCodeTextMarkerTag
	{
		public JustCodeReadUsageMarkerTag():base("JustCode Read Usage")
		{

		} 

		public SnapshotSpan Span
		{
			get;
			set;
		}

		public SpanTrackingMode SpanTrackingMode
		{
			// Edge-exclusive tracking keeps the span from taking in text typed right at its ends.
			get { return SpanTrackingMode.EdgeExclusive; }
		}
	}
}
