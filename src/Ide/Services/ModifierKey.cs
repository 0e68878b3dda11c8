using System;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// The modifier keys held down with a click in the editor.
    /// </summary>
    [Flags]
    public enum ModifierKey
    {
        None = 0,
        Control = 1,
        Shift = 2
    }
}
