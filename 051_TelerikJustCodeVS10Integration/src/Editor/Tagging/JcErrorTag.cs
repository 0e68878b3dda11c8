/*
 * Extends the editor's ErrorTag with a settable snapshot span and a fixed tracking mode, so it
 * also serves as a JustCode error tag.
 */
using System;
using Microsoft.VisualStudio.Text.Tagging;
using Microsoft.VisualStudio.Text;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
    public class JcErrorTag : ErrorTag, IJustCodeErrorTag
    {
        public JcErrorTag(string errorType, object toolTipContent)
            : base(errorType, toolTipContent)
        {

        }

        public JcErrorTag(string errorType)
            : base(errorType)
        {

        }

        public SnapshotSpan Span
        {
            get;
            set;
        }

        /// <summary>
        /// Edge-inclusive: text typed at either end of the span joins it.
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
