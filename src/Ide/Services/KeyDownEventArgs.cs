using System;
using System.Windows.Input;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// A key pressed in an editor before the editor acts on it (Enter, Backspace...); a listener that does the
    /// key's work itself sets Handled.
    /// </summary>
    public class KeyDownEventArgs : EventArgs
    {
        public KeyDownEventArgs(Key key)
        {
            this.Key = key;
        }

        public Key Key { get; private set; }

        public bool Handled { get; set; }
    }
}
