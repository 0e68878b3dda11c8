/*
 * Carries one cyclomatic complexity result from the tag provider to the adornment factory and
 * empties the element made for it. CyclomaticComplexityTagProvider sets FilePath, CodeSpan and
 * CyclomaticComplexityHashString. CyclomaticComplexityAdornmentFactory hands that string to a
 * CodeMetricsPresenter, and Remove later clears such a presenter.
 */
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Tagging;
using System.Windows;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.VS10Integration.Editor.Tagging;

namespace Telerik.JustCode.VisualFeaturesUI.VS2010.CyclomaticComplexity
{
    public class CyclomaticComplexityTag :
        IJustCodeCodeMetricsAdornmentTag
    {
        private CodeSpan codeSpan;
        private FilePath filePath;
        private SnapshotSpan span;
        private string cyclomaticComplexityHashString;

        public CodeSpan CodeSpan
        {
            get
            {
                return codeSpan;
            }
            set
            {
                codeSpan = value;
            }
        }

        public FilePath FilePath
        {
            get
            {
                return filePath;
            }
            set
            {
                filePath = value;
            }
        }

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

        public string CyclomaticComplexityHashString
        {
            get
            {
                return cyclomaticComplexityHashString;
            }
            set
            {
                cyclomaticComplexityHashString = value;
            }
        }

        /// <summary>
        /// EdgeInclusive makes the tracked span grow when text is inserted at either edge.
        /// </summary>
        public SpanTrackingMode SpanTrackingMode
        {
            get
            {
                return SpanTrackingMode.EdgeInclusive;
            }
        }

        /// <summary>
        /// Clears the presenter's Content and DataContext so it stops referencing what it
        /// displayed. Any element that is not a CodeMetricsPresenter is left untouched.
        /// </summary>
        public void Remove(object sender, UIElement e)
        {
            var presenter = e as CodeMetricsPresenter;
            if (presenter == null)
            {
                return;
            }

            presenter.Content = null;

            if (presenter.DataContext != null)
            {
                presenter.DataContext = null;
            }
        }
    }
}
