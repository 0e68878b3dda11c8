using System;
using System.Linq;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.Services;

namespace Telerik.JustCode.UserInterface
{
    /// <summary>
    /// Finds underlinings of the current file near the editor's selection.
    /// </summary>
    public static class UnderliningSearcher
    {
        /// <summary>
        /// Of the current file's underlinings that pass the filter, the one whose first line is
        /// nearest to the selection's first line (the earlier one of two as near); null when none
        /// passes or no file is current.
        /// </summary>
        public static EditorUnderlining FindNearestVisibleUnderlining(IUnderliningsManager underliningsManager, IEditorService editorService, Func<FilePath, EditorUnderlining, bool> filter)
        {
            FilePath file = editorService.GetCurrentFile();
            if (file.IsNone)
            {
                return null;
            }

            int line = editorService.GetCurrentFileSelectionSpan().StartLine;
            return underliningsManager.GetUnderlinings(file, filter)
                .OrderBy(u => Math.Abs(u.CodeSpan.StartLine - line))
                .ThenBy(u => u.CodeSpan.StartLine)
                .FirstOrDefault();
        }
    }
}
