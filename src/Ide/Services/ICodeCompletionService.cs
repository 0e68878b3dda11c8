using System;
using System.Collections.Generic;
using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// Shows the add-in's code completion list in the editor of an open file; the editor integration of the IDE
    /// version exports it.
    /// </summary>
    public interface ICodeCompletionService
    {
        bool IsCodeCompletionSupported { get; }

        /// <summary>
        /// Shows the entries at the location; the action gets the entry chosen.
        /// </summary>
        void ShowCodeCompletionList(FilePath filePath, Location location, List<ICodeCompletionMenuEntry> codeCompletionMenuEntries, Action<ICodeCompletionMenuEntry> completionEntrySelectedAction);
    }
}
