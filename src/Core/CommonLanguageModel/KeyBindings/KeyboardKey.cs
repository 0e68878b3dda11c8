namespace Telerik.JustCode.CommonLanguageModel.KeyBindings
{
    /// <summary>
    /// A key of the keyboard that a key binding names.
    /// </summary>
    public enum KeyboardKey
    {
        None,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        D0, D1, D2, D3, D4, D5, D6, D7, D8, D9,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        Left, Up, Right, Down,
        Home, End, PageUp, PageDown, Insert, Delete,
        Back, Tab, Enter, Escape, Space,
        Period, Comma, Plus, Minus,
    }
}
