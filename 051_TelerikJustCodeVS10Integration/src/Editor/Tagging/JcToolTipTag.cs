using System;
using System.ComponentModel.Composition;


using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.Text.Tagging;
using Microsoft.VisualStudio.Utilities;
using Telerik.JustCode.VS10Integration.Editor.Tagging;
using ITextBuffer = Microsoft.VisualStudio.Text.ITextBuffer;
using Telerik.JustCode.Common;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
    [Export(typeof(ITaggerProvider))]
    [ContentType("text")]
    [TagType(typeof(IJustCodeToolTipTag))]
    public class JcToolTipTaggerProvider : ITaggerProvider
    {
        public ITagger<T> CreateTagger<T>(ITextBuffer buffer) where T : ITag
        {
            try
            {
                if (SupportedTextViewsManager.IsSupportedTextBuffer(buffer))
                {
                    return (object)buffer.Properties.GetOrCreateSingletonProperty(() => new JustCodeToolTipTagger(buffer)) as ITagger<T>;
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }
            return null;
        }
    }
    
    /// <summary>
    /// JustCode tooltip tag implementation
    /// </summary>
    public class JustCodeToolTipTag : IJustCodeToolTipTag
    {
        private readonly object toolTipContent;


        /// <summary>
        /// Initializes a new instance of the <see cref="JustCodeToolTipTag"/> class.
        /// </summary>
        /// <param name="toolTipContent">Content of the tool tip.</param>
        public JustCodeToolTipTag(object toolTipContent)
        {
            this.toolTipContent = toolTipContent;
        }

        #region IJustCodeToolTip Members

        /// <summary>
        /// Gets or sets the span.
        /// </summary>
        /// <value>The span.</value>
        public SnapshotSpan Span { get; set; }

        /// <summary>
        /// Gets the content of the tool tip.
        /// </summary>
        /// <value>The content of the tool tip.</value>
        public object ToolTipContent
        {
            get { return toolTipContent; }
        }

        #endregion

        #region IJustCodeTag Members

        /// <summary>
        /// Gets the span tracking mode.
        /// </summary>
        /// <value>The span tracking mode.</value>
        public SpanTrackingMode SpanTrackingMode
        {
            get {  return SpanTrackingMode.EdgeInclusive; }
        }

        #endregion
    }
}
