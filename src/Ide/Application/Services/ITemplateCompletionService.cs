using System;
using System.Collections.Generic;
using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.Application.Services
{
    /// <summary>
    /// Shows the add-in's template completion list in the editor of an open file; the editor integration of the IDE
    /// version exports it. While the list shows, it holds the entries, the location and the entry chosen.
    /// </summary>
    public interface ITemplateCompletionService
    {
        ITemplateCompletionMenuEntry SelectedCompletionMenuEntry { get; set; }

        Location TemplateCompletionLocation { get; set; }

        IEnumerable<ITemplateCompletionMenuEntry> CompletionMenuEntries { get; }

        /// <summary>
        /// Shows the entries, replacing the text from the location to the caret; the action gets the entry chosen and
        /// the location after its text.
        /// </summary>
        void ShowTemplateCompletion(FilePath filePath, Location location, IEnumerable<ITemplateCompletionMenuEntry> completionMenuEntries, Action<ITemplateCompletionMenuEntry, Location> completionEntrySelectedAction);
    }
}
