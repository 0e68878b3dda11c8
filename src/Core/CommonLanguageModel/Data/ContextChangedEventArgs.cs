using System;

namespace Telerik.JustCode.CommonLanguageModel.Data
{
    /// <summary>
    /// The editor selection's context as the engine last described it.
    /// </summary>
    public class ContextChangedEventArgs : EventArgs
    {
        public ContextChangedEventArgs(SelectionContextCommandAvailability newContext)
        {
            this.NewContext = newContext;
        }

        public SelectionContextCommandAvailability NewContext { get; private set; }
    }
}
