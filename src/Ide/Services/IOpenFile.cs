using System;
using Microsoft.VisualStudio.Text;
using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// A file open in an editor of the IDE, and the version of its text, which each change raises.
    /// </summary>
    public interface IOpenFile
    {
        FilePath FilePath { get; }

        long Version { get; }

        /// <summary>
        /// The path of the file on disk.
        /// </summary>
        string PhisicalPath { get; }

        /// <summary>
        /// Whether the file shows the metadata of a compiled member rather than a source file.
        /// </summary>
        bool IsMetadataFile { get; }

        /// <summary>
        /// The editor's text buffer of the file; null until an editor view of the file has registered it.
        /// </summary>
        ITextBuffer Buffer { get; }

        /// <summary>
        /// Registers the text buffer of an editor view of the file, unless another one is registered; tells whether
        /// it is the file's buffer now. Each change of its text raises Version.
        /// </summary>
        bool TryRegisterBuffer(ITextBuffer buffer);

        /// <summary>
        /// The open-file view of the file's active editor view, made on the first call for that view; null when the
        /// file has no editor view or no editor integration makes the views.
        /// </summary>
        IOpenFileView GetActiveView();

        /// <summary>
        /// Raised after the text changed, with Version already raised.
        /// </summary>
        event EventHandler OpenFileModified;
    }
}
