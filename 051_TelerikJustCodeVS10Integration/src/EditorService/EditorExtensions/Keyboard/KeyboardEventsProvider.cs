/*
 * Supplies a KeyboardEditorEvents processor for document-role text views that
 * SupportedTextViewsManager accepts, ordered before the default key processor so its subscribers
 * see keys first.
 */
using System.ComponentModel.Composition;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Utilities;
using Telerik.JustCode.VS10Integration.Common.DependencyInjection;

namespace Telerik.JustCode.VS10Integration.EditorService.EditorExtensions.Keyboard
{
    [Export(typeof(IKeyProcessorProvider))]
    [ContentType("text")]
    [Name(EditorExtensionsNames.KeyboardProviderName)]
    [Order(Before = "default")]
    [TextViewRole(PredefinedTextViewRoles.Document)]
    public sealed class KeyboardEventsProvider : IKeyProcessorProvider
    {
        #region IKeyProcessorProvider Members

        public KeyProcessor GetAssociatedProcessor(IWpfTextView wpfTextView)
        {
            if (SupportedTextViewsManager.IsSupportedTextView(wpfTextView))
            {
                var keyProcessor = new KeyboardEditorEvents(wpfTextView);
                return keyProcessor;
            }
            
            // Unsupported views get no processor from this provider.
            return null;
        }

        #endregion
    }
}
