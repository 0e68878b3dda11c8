using System;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// Asks the engine for the context of a new editor selection (ContextRequested), and tells the IDE side when
    /// the engine has described it (ContextChanged). IsContextUpdating is true while a request waits for its answer.
    /// </summary>
    public interface ISelectionContextCommandAvailabilityHandler
    {
        event EventHandler<ContextChangedEventArgs> ContextChanged;

        event EventHandler<ContextRequestedEventArgs> ContextRequested;

        bool IsContextUpdating { get; }

        /// <summary>
        /// The context the engine described last; null before its first answer.
        /// </summary>
        SelectionContextCommandAvailability CurrentContext { get; }

        void RequestContext(SelectionContext selection);
    }
}
