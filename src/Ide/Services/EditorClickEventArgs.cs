using System;
using System.Windows.Input;
using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// A click in an editor's text, at its 1-based location; a listener that acts on it sets Handled.
    /// </summary>
    public class EditorClickEventArgs : EventArgs
    {
        public EditorClickEventArgs(MouseButton button, ModifierKey modifierKey, Location location)
        {
            this.Button = button;
            this.ModifierKey = modifierKey;
            this.Location = location;
        }

        public MouseButton Button { get; private set; }

        public ModifierKey ModifierKey { get; private set; }

        public Location Location { get; private set; }

        public bool Handled { get; set; }
    }
}
