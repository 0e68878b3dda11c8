/*
 * MEF exports this provider so the editor asks it for a margin in the right-hand container of
 * document-role views with "text" content, placed after the vertical scroll bar. CreateMargin
 * builds an InfoStripeBarMargin only for views that SupportedTextViewsManager accepts. For any
 * other view it returns null, and the editor adds no margin.
 */
using Microsoft.VisualStudio.Editor;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Operations;
using Microsoft.VisualStudio.Utilities;
using System.ComponentModel.Composition;
using Telerik.JustCode.Common;

namespace Telerik.JustCode.VS10Integration.Editor.InfoStripeBar
{
    /// <summary>
    /// Export a theme info stripe margin.
    /// <see href="http://msdn.microsoft.com/en-us/library/dd885268.aspx"/>
    /// </summary>
    [MarginContainer(PredefinedMarginNames.Right)]
    [ContentType("text")]
    [Export(typeof(IWpfTextViewMarginProvider)), TextViewRole(PredefinedTextViewRoles.Document)]
    [Order(After = PredefinedMarginNames.VerticalScrollBar)]
    [Name("JustCodeInfoStripeBar")]
    internal sealed class InfoStripeBarMarginProvider : IWpfTextViewMarginProvider
    {
        /// <summary>
        /// Static copy of the imported adapters factory, overwritten each time a margin is created
        /// and readable without a provider instance.
        /// </summary>
        public static IVsEditorAdaptersFactoryService AdaptersFac;

        /// <summary>
        /// The adapters factory
        /// </summary>
        [Import]
        internal IVsEditorAdaptersFactoryService adaptersFactory { get; set; }

        /// <summary>
        /// Creates the margin.
        /// </summary>
        /// <param name="textViewHost">The text view host.</param>
        /// <param name="containerMargin">The container margin.</param>
        /// <returns></returns>
        public IWpfTextViewMargin CreateMargin(IWpfTextViewHost textViewHost, IWpfTextViewMargin containerMargin)
        {
            try
            {
                if (SupportedTextViewsManager.IsSupportedTextView(textViewHost.TextView))
                {
                    AdaptersFac = this.adaptersFactory;
                    return new InfoStripeBarMargin(textViewHost.TextView, this.adaptersFactory);
                }
            }
            catch (System.Exception ex)
            {
                Logger.LogException(ex);
                // The exception is logged and then rethrown with its original stack, so the editor
                // still sees the failure.
                throw;
            }

            // Reached only for unsupported views, since exceptions are rethrown above.
            return null;
        }
    }
}
