using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Input;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// The keyboard as the editor's key events need it: the character a virtual key types with the keyboard's
    /// current state and layout, dead keys, and the modifier keys held down.
    /// </summary>
    public static class KeyboardExtensions
    {
        private const uint MapVirtualKeyToChar = 2;
        private const uint DeadKeyFlag = 0x80000000;

        private static readonly Key[] specialKeys = { Key.LeftShift, Key.RightShift, Key.LeftCtrl, Key.RightCtrl, Key.LeftAlt, Key.RightAlt, Key.LWin, Key.RWin };

        /// <summary>
        /// The character that the key types now; '\0' when it types none.
        /// </summary>
        public static char GetChar(this int virtualKeyCode)
        {
            var state = new byte[256];
            if (!GetKeyboardState(state))
            {
                return '\0';
            }

            var buffer = new StringBuilder(2);
            uint scanCode = MapVirtualKey((uint)virtualKeyCode, 0);
            int count = ToUnicode((uint)virtualKeyCode, scanCode, state, buffer, buffer.Capacity, 0);
            return count == 1 ? buffer[0] : '\0';
        }

        /// <summary>
        /// Whether the key is a dead key of the layout (an accent that combines with the next key).
        /// </summary>
        public static bool IsDeadKey(this uint virtualKeyCode)
        {
            return (MapVirtualKey(virtualKeyCode, MapVirtualKeyToChar) & DeadKeyFlag) != 0;
        }

        public static List<Key> GetPressedSpecialKeys()
        {
            return specialKeys.Where(Keyboard.IsKeyDown).ToList();
        }

        /// <summary>
        /// The key event as the editor's key listeners pass it on: its virtual-key code (the system key's when the
        /// key is handled by the system, as with Alt).
        /// </summary>
        public static KeyboardInputEventArgs ToKeyboardInputEventArgs(this KeyEventArgs args, List<Key> pressedSpecialKeys)
        {
            Key key = args.Key == Key.System ? args.SystemKey : args.Key;
            return new KeyboardInputEventArgs(KeyInterop.VirtualKeyFromKey(key));
        }

        [DllImport("user32.dll")]
        private static extern bool GetKeyboardState(byte[] keyState);

        [DllImport("user32.dll")]
        private static extern uint MapVirtualKey(uint code, uint mapType);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int ToUnicode(uint virtualKey, uint scanCode, byte[] keyState, StringBuilder buffer, int bufferSize, uint flags);
    }
}
