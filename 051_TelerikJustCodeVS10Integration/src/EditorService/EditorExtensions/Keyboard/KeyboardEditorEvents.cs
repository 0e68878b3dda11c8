/*
 * Relays key-down and key-up from an editor view to subscribers as KeyboardInputEventArgs, then
 * copies their Handled value back so a subscriber can stop the editor from processing the key. The
 * first instance built for a view registers itself in the view's properties and, if an
 * OpenFileViewVS10 is stored there, hands itself to it. Dispose removes that registration.
 */
using System;
using System.Windows.Input;
using Microsoft.VisualStudio.Text.Editor;
using Telerik.JustCode.Application.Services.EditorService;
using Telerik.JustCode.Services;
using Telerik.JustCode.UserInterface;

namespace Telerik.JustCode.VS10Integration.EditorService.EditorExtensions.Keyboard
{
    internal class KeyboardEditorEvents : KeyProcessor, IOpenFileViewKeyboardEvents
    {
        private readonly IWpfTextView theView;

        public KeyboardEditorEvents(IWpfTextView view)
        {
            theView = view;
            // Only the first instance for a view registers and connects; later instances for the
            // same view still relay keys but are never handed to the OpenFileViewVS10.
            if (!theView.Properties.ContainsProperty(EditorExtensionsNames.KeyboardEventsPropertyName))
            {
                theView.Properties.AddProperty(EditorExtensionsNames.KeyboardEventsPropertyName, this);

                OpenFileViewVS10 openFileViewVS10;
                if (theView.Properties.TryGetProperty(EditorExtensionsNames.OpenFileViewPropertyName, out openFileViewVS10))
                {
                    openFileViewVS10.InitKeyboardEvents(this);
                }
            }
        }

        #region IOpenFileViewKeyboardEvents Members

        public override void KeyDown(KeyEventArgs args)
        {
            // With no subscribers the key is left unhandled and the editor processes it normally.
            if (this.EditorKeyDown != null)
            {
                KeyboardInputEventArgs keyEventArgs = args.ToKeyboardInputEventArgs(KeyboardExtensions.GetPressedSpecialKeys());
                this.EditorKeyDown(this, keyEventArgs);
                args.Handled = keyEventArgs.Handled;
            }
        }

        public override void KeyUp(KeyEventArgs args)
        {
            if (this.EditorKeyUp != null)
            {
                KeyboardInputEventArgs keyEventArgs = args.ToKeyboardInputEventArgs(KeyboardExtensions.GetPressedSpecialKeys());
                this.EditorKeyUp(this, keyEventArgs);
                args.Handled = keyEventArgs.Handled;
            }
        }

        public event EventHandler<KeyboardInputEventArgs> EditorKeyDown;
        public event EventHandler<KeyboardInputEventArgs> EditorKeyUp;

        /// <summary>
        /// This removes the view's registration whether or not this instance was the one that
        /// registered.
        /// </summary>
        public virtual void Dispose()
        {
            theView.Properties.RemoveProperty(EditorExtensionsNames.KeyboardEventsPropertyName);
        }

        #endregion
    }
}
