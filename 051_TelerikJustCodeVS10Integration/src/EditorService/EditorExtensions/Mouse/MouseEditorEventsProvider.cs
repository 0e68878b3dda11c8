/*
 * Creates a MouseEditorEvents processor for document-role text views that
 * SupportedTextViewsManager accepts. It is ordered ahead of the processor named
 * VisualStudioMouseProcessor, so its left-button preprocessing can mark a click handled before
 * that processor acts.
 */
namespace Telerik.JustCode.VS10Integration.EditorService.EditorExtensions.Mouse
{
    using System.ComponentModel.Composition;
    using Microsoft.VisualStudio.Text.Editor;
    using Microsoft.VisualStudio.Utilities;
    using Telerik.JustCode.VS10Integration.Common.DependencyInjection;

    /// <summary>
    /// Provides mouse events for the editor.
    /// </summary>
    [Export(typeof(IMouseProcessorProvider))]
    [ContentType("text")]
    [Name(EditorExtensionsNames.MouseProviderName)]
    [TextViewRole(PredefinedTextViewRoles.Document)]
    [Order(Before = "VisualStudioMouseProcessor")]
    public sealed class MouseEditorEventsProvider : IMouseProcessorProvider
    {
        #region Implementation of IMouseProcessorProvider

        IMouseProcessor IMouseProcessorProvider.GetAssociatedProcessor(IWpfTextView wpfTextView)
        {
            if (SupportedTextViewsManager.IsSupportedTextView(wpfTextView))
            {
                var processor = new MouseEditorEvents(wpfTextView);
                return processor;
            }

            // Unsupported views get no processor from this provider.
            return null;
        }

        #endregion
    }
}
