using System;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// The keys typed in an editor view, as its keyboard listener hears them.
    /// </summary>
    public interface IOpenFileViewKeyboardEvents : IDisposable
    {
        event EventHandler<KeyboardInputEventArgs> EditorKeyDown;

        event EventHandler<KeyboardInputEventArgs> EditorKeyUp;
    }
}
