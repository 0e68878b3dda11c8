using System;

namespace Telerik.JustCode.CommonLanguageModel.Data
{
    /// <summary>
    /// The IDE side has asked the engine for the context of a new editor selection: the selection asked about
    /// before, and the new one.
    /// </summary>
    public class ContextRequestedEventArgs : EventArgs
    {
        public ContextRequestedEventArgs(SelectionContext oldSelection, SelectionContext newSelection)
        {
            this.OldSelection = oldSelection;
            this.NewSelection = newSelection;
        }

        public SelectionContext OldSelection { get; private set; }

        public SelectionContext NewSelection { get; private set; }
    }
}
