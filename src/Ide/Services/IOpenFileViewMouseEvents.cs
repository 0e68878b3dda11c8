using System;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// The clicks in an editor view, as its mouse listener hears them.
    /// </summary>
    public interface IOpenFileViewMouseEvents : IDisposable
    {
        event EventHandler<EditorClickEventArgs> EditorMouseClick;

        event EventHandler<EditorMarginClickEventArgs> EditorMarginMouseClick;
    }
}
