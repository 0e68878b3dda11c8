using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.Text.Tagging;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
	/// <summary>
	/// Dead code tag
	/// </summary>
	internal class JustCodeDeadCodeClassificationTag : IJustCodeCustomClassificationTag
	{
		private readonly IClassificationType type;

		public JustCodeDeadCodeClassificationTag(IClassificationType type)
		{
			this.type = type;
		}

		public SnapshotSpan Span { get; set; }

		/// <summary>
		/// Gets classification type
		/// </summary>
		public IClassificationType ClassificationType
		{
			get { return type; }
		}

		/// <summary>
		/// Gets SpanTrackingMode - Edge Inclusive
		/// </summary>
		public SpanTrackingMode SpanTrackingMode
		{
			get { return SpanTrackingMode.EdgeInclusive; }
		}
	}
}
