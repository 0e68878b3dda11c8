using System;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// A key typed in an editor, by its virtual-key code; a listener that consumes it sets Handled.
    /// </summary>
    public class KeyboardInputEventArgs : EventArgs
    {
        public KeyboardInputEventArgs(int virtualKeyCode)
        {
            this.VirtualKeyCode = virtualKeyCode;
        }

        public int VirtualKeyCode { get; private set; }

        public bool Handled { get; set; }
    }
}
