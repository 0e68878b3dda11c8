using System;
using System.Collections.Generic;
using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.UserInterface
{
    /// <summary>
    /// The underlinings that the editor shows in each file.
    /// </summary>
    public interface IUnderliningsManager
    {
        /// <summary>
        /// The file's underlinings that pass the filter; empty when the file has none.
        /// </summary>
        IEnumerable<EditorUnderlining> GetUnderlinings(FilePath filePath, Func<FilePath, EditorUnderlining, bool> filter);

        /// <summary>
        /// A new group of underlinings, empty.
        /// </summary>
        UnderliningGroup AddUnderliningGroup();

        /// <summary>
        /// Removes the group's underlinings in every file.
        /// </summary>
        void ClearAllUnderlininigs(UnderliningGroup group);
    }
}
