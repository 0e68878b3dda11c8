/*
 * Holds a process-wide on/off switch for smart tags, raises SmartTagsEnabledChanged whenever it
 * flips, and dismisses the open smart tag sessions of a given view when disabling. The editor's
 * smart tag broker and adapters factory are fetched from the global component model at
 * construction. If they are unavailable, enabling and disabling still flip the switch, but no
 * sessions are dismissed.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.VisualStudio.ComponentModelHost;
using Microsoft.VisualStudio.Editor;
using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.TextManager.Interop;
using Telerik.JustCode.Services;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
    [Export(typeof(ISmartTagsManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [PartMetadata("JustCodeCreationTimeMetadata", ServicesCreationTime.Low)]
    internal sealed class SmartTagsManager : ISmartTagsManager
    {
        /// <summary>
        /// The field is static, so every instance reads and writes the same flag; it starts as
        /// true.
        /// </summary>
        private static bool smartTagsEnabled = true;

        public event EventHandler<SmartTagsEnabledEventArgs> SmartTagsEnabledChanged;

        private ISmartTagBroker SmartTagBroker { get; set; }
        private IVsEditorAdaptersFactoryService AdaptersFactory { get; set; }

        public SmartTagsManager()
        {
            var serviceProvider = Package.GetGlobalService(typeof(SComponentModel)) as IComponentModel;
            if (serviceProvider != null)
            {
                this.SmartTagBroker = serviceProvider.GetService<ISmartTagBroker>();
                this.AdaptersFactory = serviceProvider.GetService<IVsEditorAdaptersFactoryService>();
            }
        }

        public bool SmartTagsEnabled
        {
            get
            {
                return SmartTagsManager.smartTagsEnabled;
            }
            set
            {
                // Assigning the current value does nothing, so the event fires only on a real
                // change from true to false or from false to true.
                if (SmartTagsManager.smartTagsEnabled != value)
                {
                    SmartTagsManager.smartTagsEnabled = value;
                    this.OnSmartTagsEnabledChanged(SmartTagsManager.smartTagsEnabled);
                }
            }
        }

        public void EnableSmartTags(IVsTextView view)
        {
            this.SmartTagsEnabled = true;
        }

        public void DisableSmartTags(IVsTextView view)
        {
            // The flag is cleared and the event raised before sessions are dismissed, so this
            // happens even when the services or the view are missing.
            this.SmartTagsEnabled = false;

            if (this.SmartTagBroker == null || this.AdaptersFactory == null)
            {
                return;
            }

            if (view != null)
            {
                // Sessions are looked up by WPF text view, so the COM view is first translated
                // through the adapters factory; a view with no WPF counterpart is skipped.
                ITextView wpfView = AdaptersFactory.GetWpfTextView((IVsTextView)view);
                if (wpfView != null)
                {
                    this.DismissAllSessions(wpfView);
                }
            }
        }

        public void DismissAllSessions(ITextView wpfView)
        {
            var sessions = this.SmartTagBroker.GetSessions(wpfView);

            foreach (ISmartTagSession session in sessions)
            {
                session.Dismiss();
            }
        }

        internal void OnSmartTagsEnabledChanged(bool smartTagsEnabled)
        {
            // Copying the handler first means that a subscriber removed between the null check and
            // the call cannot cause a null invocation.
            var handler = SmartTagsEnabledChanged;
            if (handler != null)
            {
                handler(this, new SmartTagsEnabledEventArgs(smartTagsEnabled));
            }
        }
    }
}
