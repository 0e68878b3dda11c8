/*
 * Base for smart-tag controllers that follow the smart-tags-enabled setting: the constructor
 * subscribes to the manager's change event and Dispose unsubscribes, while subclasses supply the
 * handlers for that event and for a text view closing. The protected dictionary maps each platform
 * smart-tag data object to a record pairing it with a shown flag, and sync is an object subclasses
 * can lock on.
 */
using System.Collections.Generic;
using Microsoft.VisualStudio.TextManager.Interop;
using Telerik.JustCode.Services;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
    public abstract class SmartTagControllerDecoratorBase : System.IDisposable
    {
        protected ISmartTagsManager smartTagsManager;

        protected Dictionary<IVsSmartTagData, SmartTagData> smartTags = new Dictionary<IVsSmartTagData, SmartTagData>();
        protected readonly object sync = new object();

        public SmartTagControllerDecoratorBase(ISmartTagsManager smartTagsManager)
        {
            this.smartTagsManager = smartTagsManager;
            this.smartTagsManager.SmartTagsEnabledChanged += SmartTagsManager_SmartTagsEnabledChanged;
        }

        /// <summary>
        /// Overrides should call this so the event handler is removed.
        /// </summary>
        public virtual void Dispose()
        {
            if (this.smartTagsManager != null)
            {
                this.smartTagsManager.SmartTagsEnabledChanged -= SmartTagsManager_SmartTagsEnabledChanged;
            }
        }

        protected abstract void TextView_Closed(object sender, System.EventArgs e);

        protected abstract void SmartTagsManager_SmartTagsEnabledChanged(object sender, SmartTagsEnabledEventArgs e);

        protected class SmartTagData
        {
            public IVsSmartTagData VsSmartTagData { get; set; }
            public bool Shown { get; set; }

            public SmartTagData(IVsSmartTagData vsSmartTagData, bool shown)
            {
                VsSmartTagData = vsSmartTagData;
                Shown = shown;
            }
        }
    }
}
