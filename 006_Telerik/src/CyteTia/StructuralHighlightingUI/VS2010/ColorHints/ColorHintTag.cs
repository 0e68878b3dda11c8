/*
 * Carries what one color hint needs from the tag provider to the adornment factory: the file, the
 * code span and the color text. ColorHintTagProvider sets FilePath, CodeSpan and ColorHashString,
 * and leaves Span at its default.
 */
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Tagging;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.VS10Integration.Editor.Tagging;

namespace Telerik.JustCode.StructuralHighlightingUI.VS2010.ColorHints
{
    public class ColorHintTag :
        IJustCodeAdornmentTag
    {
        private CodeSpan codeSpan;
        private FilePath filePath;
        private SnapshotSpan span;
        private string colorHashString;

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

        /// <summary>
        /// ColorHintsAdornmentFactory parses this with WPF's ColorConverter, so it must be a color
        /// string that converter accepts.
        /// </summary>
        public string ColorHashString
        {
            get
            {
                return colorHashString;
            }
            set
            {
                colorHashString = value;
            }
        }

        /// <summary>
        /// EdgeInclusive makes the tracked span grow when text is inserted at either of its edges.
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
