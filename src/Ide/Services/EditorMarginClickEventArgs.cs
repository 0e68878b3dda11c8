using System;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// A click in an editor's margin.
    /// </summary>
    public class EditorMarginClickEventArgs : EventArgs
    {
    }
}
