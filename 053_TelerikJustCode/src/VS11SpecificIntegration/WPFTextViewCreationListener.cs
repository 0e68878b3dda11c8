/*
 * Installs a SmartTagControllerDecorator on each document text view with the "text" content type.
 * It does this by replacing the ICSharpSmartTagController stored in the view's property bag. If
 * the controller is not there yet when the view is created, the listener retries on each aggregate
 * focus until it succeeds. Both retry handlers are dropped on success or when the view closes. One
 * shared listener instance serves every view and passes the imported SmartTagsManager to each
 * decorator.
 */
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel.Composition;
using Microsoft.VisualStudio.CSharp.Services.Language.Features.SmartTags;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Utilities;
using Telerik.JustCode.Common;
using Telerik.JustCode.Services;
using System;

namespace Telerik.JustCode.VS11SpecificIntegration
{
    [Export(typeof(IWpfTextViewCreationListener))]
    [ContentType("text")]
    [TextViewRole("DOCUMENT")]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public sealed class WPFTextViewCreationListener : IWpfTextViewCreationListener
    {
        /// <summary>
        /// Supplied by MEF and handed to every decorator this listener creates.
        /// </summary>
        [Import]
        internal ISmartTagsManager SmartTagsManager { get; set; }

        void IWpfTextViewCreationListener.TextViewCreated(IWpfTextView textView)
        {
            try
            {
                if (!TryDecorateCSharpSmartTagController(textView))
                {
                    // This could happen when there is no current project, because of lazy initialization.
                    textView.GotAggregateFocus -= this.TextView_GotAggregateFocus;
                    textView.GotAggregateFocus += this.TextView_GotAggregateFocus;

                    textView.Closed -= this.TextView_Closed;
                    textView.Closed += this.TextView_Closed;
                }
            }
            catch (Exception e)
            {
                // Failures are logged instead of being thrown into the editor's view-creation
                // pipeline.
                Logger.LogException(e);
            }
        }

        /// <summary>
        /// Ends the retry for a view that closed before the controller became available.
        /// </summary>
        private void TextView_Closed(object sender, EventArgs e)
        {
            var textView = sender as ITextView;
            if (textView != null)
            {
                textView.GotAggregateFocus -= this.TextView_GotAggregateFocus;
                textView.Closed -= this.TextView_Closed;
            }
        }

        /// <summary>
        /// Event handler that tries to substitute ICSharpSmartTagController object.
        /// Usually happens when there is no open project at TextView_Closed event or TextView_GotAggregateFocus call.
        /// It's not possible to get the needed properties at TextView_Created event.
        /// </summary>
        private void TextView_GotAggregateFocus(object sender, EventArgs e)
        {
            var textView = sender as ITextView;
            // After a successful decoration both handlers are removed, so later focus events do
            // nothing.
            if (textView != null && TryDecorateCSharpSmartTagController(textView))
            {
                textView.GotAggregateFocus -= this.TextView_GotAggregateFocus;
                textView.Closed -= this.TextView_Closed;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Required catch.")]
        private bool TryDecorateCSharpSmartTagController(ITextView textView)
        {
            var type = typeof(ICSharpSmartTagController);
            ICSharpSmartTagController service;
            // Returns false when the C# controller has not been stored on this view yet, which
            // triggers the retry path.
            if (textView.Properties.TryGetProperty<ICSharpSmartTagController>(type, out service))
            {
                // A view that already holds a decorator is left alone, so the controller is never
                // wrapped twice. Both cases report success.
                if (!(service is SmartTagControllerDecorator))
                {
                    var decorator = new SmartTagControllerDecorator(service, this.SmartTagsManager, textView);

                    // replace the property
                    textView.Properties.RemoveProperty(type);
                    textView.Properties.AddProperty(type, decorator);
                    // The decorator is also stored under its own type, so it can be found directly
                    // by that key.
                    textView.Properties.AddProperty(typeof(SmartTagControllerDecorator), decorator);
                }

                return true;
            }

            return false;
        }
    }
}
