/*
 * Wraps the C# editor's smart tag controller for one text view so that smart tags honour
 * JustCode's global smart-tag switch. Each tag passed in is recorded in the base class's smartTags
 * dictionary, together with whether the wrapped controller actually showed it. Dismissal uses that
 * flag to choose between the wrapped controller and the tag's own OnDismiss. When the switch
 * changes, every recorded tag is dismissed, and closing the view disposes the decorator. All
 * dictionary access happens under the base class's sync lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.CSharp.Services.Language.Features.SmartTags;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.TextManager.Interop;
using Telerik.JustCode.Services;
using Telerik.JustCode.VS10Integration.Editor.Tagging;

namespace Telerik.JustCode.VS11SpecificIntegration
{
    internal class SmartTagControllerDecorator : SmartTagControllerDecoratorBase, ICSharpSmartTagController
    {
        private readonly ICSharpSmartTagController decoratedSmartTagController;
        private readonly ITextView textView;

        public SmartTagControllerDecorator(ICSharpSmartTagController decoratedSmartTagController, ISmartTagsManager smartTagsManager, ITextView textView)
            : base(smartTagsManager)
        {
            this.decoratedSmartTagController = decoratedSmartTagController;
            this.textView = textView;

            // This subscription is removed again in Dispose.
            this.textView.Closed += TextView_Closed;
        }

        protected override void TextView_Closed(object sender, EventArgs e)
        {
            Dispose();
        }

        protected override void SmartTagsManager_SmartTagsEnabledChanged(object sender, SmartTagsEnabledEventArgs e)
        {
            lock (sync)
            {
                // The dictionary is copied with ToList because DismissSmartTag removes entries
                // while the loop runs. Re-entering the same lock on this thread is allowed.
                foreach (var smartTag in smartTags.ToList())
                {
                    this.DismissSmartTag(smartTag.Key);
                }
            }
        }

        public bool TryShowSmartTag(IVsSmartTagData vsSmartTagData)
        {
            lock (sync)
            {
                if (smartTagsManager.SmartTagsEnabled)
                {
                    // The tag is recorded as shown only when the wrapped controller accepts it. A
                    // refused tag is not recorded and false is returned.
                    if (decoratedSmartTagController.TryShowSmartTag(vsSmartTagData))
                    {
                        SmartTagData smartTag;
                        // A tag first recorded as hidden while tags were disabled is switched to
                        // shown here.
                        if (smartTags.TryGetValue(vsSmartTagData, out smartTag))
                        {
                            smartTag.Shown = true;
                        }
                        else
                        {
                            smartTags.Add(vsSmartTagData, new SmartTagData(vsSmartTagData, true));
                        }

                        return true;
                    }

                    return false;
                }
                else
                {
                    // While disabled, the tag is recorded as not shown, so a later dismissal calls
                    // its OnDismiss directly. A repeated request for the same tag adds nothing.
                    if (!smartTags.ContainsKey(vsSmartTagData))
                    {
                        smartTags.Add(vsSmartTagData, new SmartTagData(vsSmartTagData, false));
                    }

                    return false;
                }
            }
        }

        public void DismissSmartTag(IVsSmartTagData vsSmartTagData)
        {
            lock (sync)
            {
                SmartTagData smartTag;
                if (smartTags.TryGetValue(vsSmartTagData, out smartTag))
                {
                    this.smartTags.Remove(vsSmartTagData);

                    // Only tags the wrapped controller displayed are handed back to it. Hidden
                    // tags and unknown tags get OnDismiss instead.
                    if (smartTag.Shown)
                    {
                        decoratedSmartTagController.DismissSmartTag(vsSmartTagData);
                    }
                    else
                    {
                        vsSmartTagData.OnDismiss();
                    }
                }
                else
                {
                    vsSmartTagData.OnDismiss();
                }
            }
        }

        public void Shutdown()
        {
        }

        public override void Dispose()
        {
            this.textView.Closed -= TextView_Closed;
            
            base.Dispose();
        }
    }
}
