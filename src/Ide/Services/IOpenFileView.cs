using System;
using Microsoft.VisualStudio.Text.Editor;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// An editor view of an open file: its keys, editor commands, clicks and selection changes.
    /// </summary>
    public interface IOpenFileView : IDisposable
    {
        IOpenFile OpenFile { get; }

        /// <summary>
        /// The editor's view; null when it could not be had.
        /// </summary>
        IWpfTextView View { get; }

        event EventHandler<KeyboardInputEventArgs> KeyDownEvent;

        event EventHandler<KeyDownEventArgs> SysKeyDownEvent;

        event EventHandler<EditorCommandEventArgs> EditorCommand;

        event EventHandler<EditorClickEventArgs> EditorMouseClick;

        event EventHandler EditorWindowSizeChanged;

        event EventHandler SelectionChanged;

        void CloseIntellisenseWindow();

        /// <summary>
        /// Called by the editor integration when the view's selection changed.
        /// </summary>
        void OnSelectionChanged();
    }
}
