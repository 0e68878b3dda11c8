/*
 * A lazily created, process-wide singleton that holds completion state shared between callers: the
 * entries to show, their location, the entry the user picked, and whether a list is showing.
 * Instance creates it under a lock, so threads reading it for the first time at the same moment
 * get the same object.
 */
using System.Collections.Generic;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.Services;

namespace Telerik.JustCode.VS10Integration.Editor
{
    internal class CodeCompletionDataHolder
    {
        private static readonly object instanceLock = new object();
        private static CodeCompletionDataHolder instance;

        private CodeCompletionDataHolder()
        {
        }

        public ICodeCompletionMenuEntry SelectedCodeCompletionMenuEntry { get; set; }

        public Location Location { get; set; }

        public List<ICodeCompletionMenuEntry> CodeCompletionMenuEntries { get; set; }

        public bool JustCodeCompletionShowing { get; set; }

        internal static CodeCompletionDataHolder Instance
        {
            get
            {
                lock (instanceLock)
                {
                    if (instance == null)
                    {
                        instance = new CodeCompletionDataHolder();
                    }

                    return instance;
                }
            }
        }
    }
}
