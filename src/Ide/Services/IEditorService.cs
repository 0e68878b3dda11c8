using System;
using System.Collections.Generic;
using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// The IDE's text editors: the current file and its selection.
    /// </summary>
    public interface IEditorService
    {
        /// <summary>
        /// The file of the document window activated last, also while another window has the focus.
        /// </summary>
        FilePath LastActivatedFile { get; }

        /// <summary>
        /// The file of the active window when it is a document window, else FilePath.None.
        /// </summary>
        FilePath GetCurrentFile();

        /// <summary>
        /// The selection in the current file (1-based lines and columns), or CodeSpan.None.
        /// </summary>
        CodeSpan GetCurrentFileSelectionSpan();

        /// <summary>
        /// Opens the file and selects the span in it.
        /// </summary>
        void HighlightRegion(FilePath filePath, CodeSpan span);

        /// <summary>
        /// A key typed in the current editor, before the editor inserts its character.
        /// </summary>
        event EventHandler<KeyboardInputEventArgs> KeyDownEvent;

        /// <summary>
        /// A key pressed in the current editor before the editor acts on it (Enter, Backspace...).
        /// </summary>
        event EventHandler<KeyDownEventArgs> SysKeyDownEvent;

        /// <summary>
        /// The text of an open file changed in its editor.
        /// </summary>
        event EventHandler<FilePathEventArgs> FileModified;

        /// <summary>
        /// The IDE opened a file in an editor.
        /// </summary>
        event EventHandler<FilePathEventArgs> FileOpened;

        /// <summary>
        /// The IDE is closing a file's editor.
        /// </summary>
        event EventHandler<FilePathEventArgs> FileClosed;

        /// <summary>
        /// The current text of the file in its editor; null when it is not open.
        /// </summary>
        string GetEditorFileContent(FilePath filePath);

        /// <summary>
        /// The text of the span (1-based, the end exclusive) in the file's editor, cut to the text there is; empty
        /// when the file is not open.
        /// </summary>
        string GetEditorFileContent(FilePath filePath, CodeSpan span);

        /// <summary>
        /// Replaces the span's text in the file's editor.
        /// </summary>
        void ReplaceTextRegion(FilePath filePath, CodeSpan span, string text);

        /// <summary>
        /// The selection of the current file's editor, or null.
        /// </summary>
        CurrentFileSelection GetCurrentFileSelection();

        /// <summary>
        /// The files open in editors.
        /// </summary>
        IEnumerable<FilePath> GetOpenFilePaths();

        /// <summary>
        /// The open file of the path, followed from now on; null when it is not open.
        /// </summary>
        IOpenFile GetOpenFileByPath(FilePath filePath);

        /// <summary>
        /// The full name under which the IDE has the file open (the case of its letters may differ); the name itself
        /// when it is not open.
        /// </summary>
        string GetPathForFullname(string fullName);
    }
}
