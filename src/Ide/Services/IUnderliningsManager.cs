using System;
using System.Collections.Generic;
using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// The underlinings that the editor shows in each file, kept per file and group.
    /// </summary>
    public interface IUnderliningsManager
    {
        /// <summary>
        /// Raised for a file whose underlinings were set or cleared.
        /// </summary>
        event EventHandler<UnderliningsChangedEventArgs> UnderliningsChanged;

        /// <summary>
        /// The group whose underlinings colour identifiers.
        /// </summary>
        UnderliningGroup ColorIdentifiersGroup { get; set; }

        UnderliningGroup AddUnderliningGroup();

        /// <summary>
        /// Replaces the group's underlinings in the file.
        /// </summary>
        void SetUnderlininigs(FilePath filePath, UnderliningGroup group, EditorUnderlining[] underlinings);

        /// <summary>
        /// Removes the group's underlinings from every file.
        /// </summary>
        void ClearAllUnderlininigs(UnderliningGroup group);

        /// <summary>
        /// The file's underlinings of all groups that pass the filter (all when it is null); empty when the file has none.
        /// </summary>
        IEnumerable<EditorUnderlining> GetUnderlinings(FilePath filePath, Func<FilePath, EditorUnderlining, bool> filter);

        /// <summary>
        /// The files that underlinings were set for.
        /// </summary>
        IEnumerable<FilePath> GetFilePaths();

        /// <summary>
        /// The file's underlinings by group; empty when the file has none.
        /// </summary>
        Dictionary<UnderliningGroup, EditorUnderlining[]> FileGetAllUnderlinings(FilePath filePath);

        /// <summary>
        /// Where the underlining is now: its span followed through the editor's changes once an editor has shown it,
        /// else the span it was set with.
        /// </summary>
        CodeSpan GetUnderliningSpan(EditorUnderlining underlining);
    }
}
