/*
 * Registers a view-creation listener for document-role views of code content, and its callback
 * does nothing.
 */
#region

using System.ComponentModel.Composition;
using Microsoft.VisualStudio.Editor;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Utilities;
using Telerik.JustCode.Common;
using Telerik.JustCode.VS10Integration.Common.DependencyInjection;
using IVsTextView = Microsoft.VisualStudio.TextManager.Interop.IVsTextView;

#endregion

namespace Telerik.JustCode.VS10Integration.EditorService.EditorExtensions.Adornments
{
    [Export(typeof(IVsTextViewCreationListener))]
    [Name("VSTextViewCreationListenerMain")]
    [ContentType("code")]
    [TextViewRole(PredefinedTextViewRoles.Document)]
    internal class VSTextViewCreationListener : IVsTextViewCreationListener
    {
        /// <summary>
        /// The editor calls this when the adapter for a matching view is created; the body is
        /// empty, so the adapter is ignored.
        /// </summary>
        void IVsTextViewCreationListener.VsTextViewCreated(IVsTextView textViewAdapter)
        {

        }
    }
}
