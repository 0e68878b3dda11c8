using System.Runtime.InteropServices;

namespace Telerik.JustCode.Interop.WinApi
{
    /// <summary>
    /// The Windows API functions that the editor integration calls.
    /// </summary>
    public static class Win32Declarations
    {
        [DllImport("user32.dll")]
        public static extern short GetAsyncKeyState(int virtualKey);
    }
}
