/*
 * Counts how many text views are connected to each text buffer. When the last view disconnects
 * from a buffer, every JcTaggerBase stored in that buffer's property bag is cleaned and removed.
 * Only the drop to zero triggers this cleanup, so taggers shared by several views of one file stay
 * alive until the final view goes.
 */
using System.Collections.Generic;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Utilities;
using System.ComponentModel.Composition;
using Telerik.JustCode.VS10Integration.Editor.Tagging;

namespace Telerik.JustCode.VS10Integration.EditorService.EditorExtensions.FileViewState
{
    [Export(typeof(IWpfTextViewConnectionListener))]
    [ContentType("text")]
    [TextViewRole(PredefinedTextViewRoles.Interactive)]
    public class WpfTextViewConnectionListener : IWpfTextViewConnectionListener
    {
        [Import]
        public IClassificationTypeRegistryService ClassificationRegistryService;

        /// <summary>
        /// Number of connected views per buffer; a buffer has an entry only while its count is
        /// above zero.
        /// </summary>
        private readonly Dictionary<ITextBuffer, int> buffersToConnectedViews = new Dictionary<ITextBuffer, int>();

        #region IWpfTextViewConnectionListener Members

        public void SubjectBuffersConnected(IWpfTextView textView, ConnectionReason reason,
                                            System.Collections.ObjectModel.Collection<ITextBuffer> subjectBuffers)
        {
            foreach (ITextBuffer subjectBuffer in subjectBuffers)
            {
                // The first connection adds the buffer at zero and the increment below makes it
                // one; two views of the same file give a count of two.
                if(!buffersToConnectedViews.ContainsKey(subjectBuffer))
                {
                    buffersToConnectedViews.Add(subjectBuffer, 0);
                }
                buffersToConnectedViews[subjectBuffer] += 1;
            }
        }

        public void SubjectBuffersDisconnected(IWpfTextView textView, ConnectionReason reason,
                                               System.Collections.ObjectModel.Collection<ITextBuffer> subjectBuffers)
        {
            foreach (ITextBuffer subjectBuffer in subjectBuffers)
            {
                // Disconnects for buffers that were never counted are ignored, so a count can't go
                // below zero.
                if (buffersToConnectedViews.ContainsKey(subjectBuffer))
                {
                    buffersToConnectedViews[subjectBuffer] -= 1;
                    if(buffersToConnectedViews[subjectBuffer] == 0)
                    {
                        // Keys are gathered during the walk and removed only after it finishes,
                        // which keeps the enumeration apart from the removals.
                        var toRemove = new List<object>();
                        foreach (var keyValuePair in subjectBuffer.Properties.PropertyList)
                        {
                            var taggerProvider = keyValuePair.Value as JcTaggerBase;
                            if(taggerProvider != null)
                            {
                                taggerProvider.CleanResources();
                                toRemove.Add(keyValuePair.Key);
                            }
                        }

                        toRemove.ForEach(k => subjectBuffer.Properties.RemoveProperty(k));

                        // Dropping the entry means a later reconnect of the same buffer counts
                        // again from zero.
                        buffersToConnectedViews.Remove(subjectBuffer);
                    }
                }
            }
        }

        #endregion
    }
}
