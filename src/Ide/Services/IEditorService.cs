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
    }
}
