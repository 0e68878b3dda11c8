/*
 * Outlining-region tag created by OutliningRegionTagProvider. Only Span can be set from outside
 * the class. IsDefaultCollapsed, IsImplementation, CollapsedForm and CollapsedHintForm have
 * private setters and the class declares no constructor. A tag made with new
 * JCOutliningRegionTag() therefore reports false, false, null and null.
 */
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Tagging;
using Telerik.JustCode.VS10Integration.Editor.Tagging;

namespace Telerik.JustCode.VisualFeaturesUI.VS2010.OutliningRegions
{
    public class JCOutliningRegionTag :
        IJCOutliningRegionTag
    {
        /// <summary>
        /// OutliningRegionTagProvider does not set this, so a tag from it holds the default
        /// SnapshotSpan.
        /// </summary>
        private SnapshotSpan span;
        private bool isDefaultCollapsed;
        private bool isImplementation;
        private object collapsedForm;
        private object collapsedHintForm;

        public SnapshotSpan Span
        {
            get
            {
                return span;
            }
            set
            {
                span = value;
            }
        }

        public bool IsDefaultCollapsed
        {
            get
            {
                return isDefaultCollapsed;
            }
            private set
            {
                isDefaultCollapsed = value;
            }
        }

        public bool IsImplementation
        {
            get
            {
                return isImplementation;
            }
            private set
            {
                isImplementation = value;
            }
        }

        public object CollapsedForm
        {
            get
            {
                return collapsedForm;
            }
            private set
            {
                collapsedForm = value;
            }
        }

        public object CollapsedHintForm
        {
            get
            {
                return collapsedHintForm;
            }
            private set
            {
                collapsedHintForm = value;
            }
        }

        /// <summary>
        /// EdgeInclusive makes the tracked span grow with text typed at either of its edges.
        /// </summary>
        public SpanTrackingMode SpanTrackingMode
        {
            get
            {
                return SpanTrackingMode.EdgeInclusive;
            }
        }
    }
}
