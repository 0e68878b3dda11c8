/*
 * Classification tag that also carries a snapshot span and reports edge-inclusive tracking.
 */
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.Text.Tagging;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
	internal class JustCodeClassificationTag:ClassificationTag, IJustCodeClassificationTag
	{
		public JustCodeClassificationTag(IClassificationType type):base(type)
		{
		}

		#region Implementation of IJustCodeTag

		/// <summary>
		/// The constructor leaves this unset, so tags built in JustCodeClassificationTagger.GetTags
		/// keep default(SnapshotSpan) and take their position from the enclosing TagSpan.
		/// </summary>
		public SnapshotSpan Span
		{
			get;
			set;
		}

		public SpanTrackingMode SpanTrackingMode
		{
			get { return SpanTrackingMode.EdgeInclusive; }
		}

		#endregion
	}
}
