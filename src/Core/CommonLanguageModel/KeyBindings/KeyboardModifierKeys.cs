/*
 * Modifier keys held together with a key, combined as bit flags.
 */
using System;

namespace Telerik.JustCode.CommonLanguageModel.KeyBindings
{
    [Flags]
    public enum KeyboardModifierKeys
    {
        None = 0,
        Alt = 1,
        Control = 2,
        Shift = 4,
        Windows = 8,
    }
}
