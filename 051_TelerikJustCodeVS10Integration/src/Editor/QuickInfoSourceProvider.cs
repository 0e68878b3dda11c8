/*
 * Suppresses the editor's built-in quick info tooltip for code buffers whenever VSQuickInfoManager
 * asks for it. Each time the provider creates a source, it first hands its imported broker to
 * VSQuickInfoManager. The source never adds content and dismisses the session while
 * DisableVSQuickInfoPopup is set.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Microsoft.VisualStudio.Editor;
using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Utilities;

namespace Telerik.JustCode.VS10Integration.Editor
{
    [Export(typeof(IQuickInfoSourceProvider))]
    [ContentType("code")]
    [Name("JC disable quick info")]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class QuickInfoSourceProvider : IQuickInfoSourceProvider
    {
        [Import]
        internal IQuickInfoBroker QuickInfoBroker { get; set; }

        [Import]
        internal IVsEditorAdaptersFactoryService AdaptersFactory { get; set; }

        public IQuickInfoSource TryCreateQuickInfoSource(ITextBuffer textBuffer)
        {
            VSQuickInfoManager.Instance.QuickInfoBroker = this.QuickInfoBroker;
            return new CancelingQuickInfoSource();
        }
    }
    internal class CancelingQuickInfoSource : IQuickInfoSource
    {
        public void AugmentQuickInfoSession(IQuickInfoSession session, IList<object> quickInfoContent, out ITrackingSpan applicableToSpan)
        {
            // No applicable span is claimed, because this source never contributes any content.
            applicableToSpan = null;

            if (VSQuickInfoManager.Instance.DisableVSQuickInfoPopup)
                session.Dismiss();
        }
        public void Dispose()
        {
        }
    }
}
