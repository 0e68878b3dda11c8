/*
 * Shows a caller-supplied list of completion entries in an open file's editor view through that
 * view's completion broker, and passes the entry the user commits to a callback. The entries and
 * location go into the shared CodeCompletionDataHolder just before TriggerCompletion runs, and the
 * entries are cleared right after it returns. The holder's showing flag is set once a live session
 * exists and cleared when that session is committed or dismissed.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Microsoft.VisualStudio.Language.Intellisense;
using Telerik.JustCode.Application.Services.EditorService;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.Services;
using Telerik.JustCode.VS10Integration.Common;
using System;

namespace Telerik.JustCode.VS10Integration.Editor
{
    [PartMetadata("JustCodeCreationTimeMetadata", (int)JustCodeAssemblyCreationTime.After)]
    [Export(typeof(ICodeCompletionService))]
    public class CodeCompletionServiceVS10 : ICodeCompletionService
    {
        [Import]
        internal IEditorService EditorService { get; set; }

        public bool IsCodeCompletionSupported
        {
            get { return true; }
        }

        public void ShowCodeCompletionList(FilePath filePath, Location location,
                                                    List<ICodeCompletionMenuEntry> codeCompletionMenuEntries,
                                                    Action<ICodeCompletionMenuEntry> completionEntrySelectedAction)
        {
            // If the file is not open, or its active view is not an OpenFileViewVS10, the method
            // returns without showing anything and the callback is never called.
            IOpenFile openFile = this.EditorService.GetOpenFileByPath(filePath);
            if (openFile == null)
            {
                return;
            }

            var openFileViewVS10 = openFile.GetActiveView() as OpenFileViewVS10;
            if (openFileViewVS10 == null)
            {
                return;
            }

            // Any session already active on the view is dismissed first, so the trigger below
            // starts a fresh session.
            if(openFileViewVS10.CompletionBroker.IsCompletionActive(openFileViewVS10.View))
            {
                openFileViewVS10.CompletionBroker.DismissAllSessions(openFileViewVS10.View);
            }

            this.codeCompletionDataHolder.CodeCompletionMenuEntries = codeCompletionMenuEntries;
            this.codeCompletionDataHolder.Location = location;
            ICompletionSession completionSession = openFileViewVS10.CompletionBroker.TriggerCompletion(openFileViewVS10.View);
            // The entries are cleared as soon as the trigger call returns, so they are held only
            // for this one trigger.
            this.codeCompletionDataHolder.CodeCompletionMenuEntries = null;
            // A null or already dismissed session means no list is shown; the showing flag stays
            // as it was and the callback is never called.
            if (completionSession == null || completionSession.IsDismissed)
            {
                return;
            }

            this.codeCompletionDataHolder.JustCodeCompletionShowing = true;

            // On commit the callback gets whatever SelectedCodeCompletionMenuEntry holds at that
            // moment, which may be null, and then the selection and the showing flag are reset.
            completionSession.Committed += delegate
                                               {
                                                   completionEntrySelectedAction(this.codeCompletionDataHolder.SelectedCodeCompletionMenuEntry);
                                                   this.codeCompletionDataHolder.SelectedCodeCompletionMenuEntry = null;
                                                   this.codeCompletionDataHolder.JustCodeCompletionShowing = false;
                                               };

            completionSession.Dismissed += this.CompletionSessionDismissed;
        }

        private void CompletionSessionDismissed(object sender, EventArgs e)
        {
            this.codeCompletionDataHolder.JustCodeCompletionShowing = false;
        }

        /// <summary>
        /// Every instance of this service reads and writes the same singleton holder.
        /// </summary>
        private readonly CodeCompletionDataHolder codeCompletionDataHolder = CodeCompletionDataHolder.Instance;
    }
}
