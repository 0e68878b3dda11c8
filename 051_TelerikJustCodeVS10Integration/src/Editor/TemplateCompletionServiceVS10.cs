/*
 * Shows a template completion list by starting a standard completion session on the file's active
 * view, keeping the entries, the location and later the selection in its properties. When the
 * session commits, the selected entry and location go to the caller's callback. A commit and a
 * dismissal both reset the stored state and the showing flag. The most recently constructed
 * instance is kept in a static field so it can be reached outside composition.
 */
namespace Telerik.JustCode.VS10Integration.Editor
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;

    using Microsoft.VisualStudio.Language.Intellisense;

    using Telerik.JustCode.Application.Services;
    using Telerik.JustCode.Application.Services.EditorService;
    using Telerik.JustCode.CommonLanguageModel;
    using Telerik.JustCode.Services;

    [PartMetadata("JustCodeCreationTimeMetadata", 2)]
    [Export(typeof(ITemplateCompletionService))]
    public class TemplateCompletionServiceVS10 : ITemplateCompletionService
    {
        /// <summary>
        /// Assigned in the constructor, so it holds the most recently constructed instance.
        /// </summary>
        internal static ITemplateCompletionService Instance;

        public TemplateCompletionServiceVS10()
        {
            Instance = this;
        }

        [Import]
        internal IEditorService EditorService { get; set; }

        public ITemplateCompletionMenuEntry SelectedCompletionMenuEntry { get; set; }

        public Location TemplateCompletionLocation { get; set; }

        public IEnumerable<ITemplateCompletionMenuEntry> CompletionMenuEntries { get; private set; }

        public void ShowTemplateCompletion(
            FilePath filePath,
            Location location,
            IEnumerable<ITemplateCompletionMenuEntry> completionMenuEntries,
            Action<ITemplateCompletionMenuEntry, Location> completionEntrySelectedAction)
        {
            var openFile = this.EditorService.GetOpenFileByPath(filePath);
            if (openFile == null)
            {
                return;
            }

            // Only views of type OpenFileViewVS10 expose the completion broker and text view used
            // below; any other view, or a file that is not open, ends the call without showing
            // anything.
            var openFileViewVS10 = openFile.GetActiveView() as OpenFileViewVS10;
            if (openFileViewVS10 == null)
            {
                return;
            }

            // check if intellisense is already active
            if (openFileViewVS10.CompletionBroker.IsCompletionActive(openFileViewVS10.View))
            {
                // make sure we dismiss it, otherwise our custom completion sources will not be called.
                openFileViewVS10.CompletionBroker.DismissAllSessions(openFileViewVS10.View);
            }

            // Entries and location are stored after an open session is dismissed, whose dismissal
            // clears them, and before the new session is triggered, so they are set while it runs.
            this.CompletionMenuEntries = completionMenuEntries;
            this.TemplateCompletionLocation = location;

            // trigger Intellisense.
            var completionSession = openFileViewVS10.CompletionBroker.TriggerCompletion(openFileViewVS10.View);
            if (completionSession == null)
            {
                return;
            }

            // Marks the open completion list as this service's until ClearAfterSession resets the
            // flag.
            CodeCompletionDataHolder.Instance.JustCodeCompletionShowing = true;

            completionSession.Committed += (sender, e) =>
            {
                // SelectedCompletionMenuEntry is read at commit time, so the callback receives
                // whatever was assigned to it during the session.
                completionEntrySelectedAction(this.SelectedCompletionMenuEntry, this.TemplateCompletionLocation);
                this.ClearAfterSession();
            };
            completionSession.Dismissed += (s, e) =>
            {
                this.ClearAfterSession();
            };
        }

        /// <summary>
        /// Restores the idle state for the next call: flag off, no entries, Location.None and no
        /// selection.
        /// </summary>
        private void ClearAfterSession()
        {
            CodeCompletionDataHolder.Instance.JustCodeCompletionShowing = false;
            this.CompletionMenuEntries = null;
            this.TemplateCompletionLocation = Location.None;
            this.SelectedCompletionMenuEntry = null;
        }
    }
}
