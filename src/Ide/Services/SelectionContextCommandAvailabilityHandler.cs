/*
 * Keeps three pieces of state between a request and the engine's answer: the last selection asked
 * about, whether an answer is pending, and the latest answer. RequestContext sets the first two,
 * tells listeners and then asks the engine; HandleData later clears the pending flag, stores the
 * answer and tells listeners.
 */
using System;
using System.ComponentModel.Composition;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Engine;
using Telerik.JustCode.UserInterface;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// Asks the engine for the context of each new editor selection, raising ContextRequested with the selection
    /// asked about before and the new one; receives the engine's description of the selection (the answer) and
    /// raises ContextChanged with it.
    /// </summary>
    [Export(typeof(IUIModule))]
    [Export(typeof(ISelectionContextCommandAvailabilityHandler))]
    public class SelectionContextCommandAvailabilityHandler : IUIModule, ISelectionContextCommandAvailabilityHandler, IEngineDataHandler<SelectionContextCommandAvailability>
    {
        /// <summary>
        /// Null before the first request; each request reports it as the old selection and then
        /// replaces it.
        /// </summary>
        private SelectionContext requestedSelection;

        public event EventHandler<ContextChangedEventArgs> ContextChanged;

        public event EventHandler<ContextRequestedEventArgs> ContextRequested;

        [Import]
        public IToolEngine Engine { get; set; }

        /// <summary>
        /// True from a request until the next answer; a single answer clears it even when several
        /// requests preceded it.
        /// </summary>
        public bool IsContextUpdating { get; private set; }

        public SelectionContextCommandAvailability CurrentContext { get; private set; }

        public void Initialize()
        {
        }

        public void RequestContext(SelectionContext selection)
        {
            var oldSelection = this.requestedSelection;
            this.requestedSelection = selection;
            // Set before listeners run, so ContextRequested handlers already see the context as
            // updating.
            this.IsContextUpdating = true;
            var handler = this.ContextRequested;
            if (handler != null)
            {
                handler(this, new ContextRequestedEventArgs(oldSelection, selection));
            }

            this.Engine.RequestContext(selection);
        }

        public void HandleData(SelectionContextCommandAvailability data, Action<IContinuableEngineData> continueInEngine)
        {
            this.IsContextUpdating = false;
            // Stored before ContextChanged is raised, so a handler that reads CurrentContext sees
            // the same data as its event.
            this.CurrentContext = data;
            var handler = this.ContextChanged;
            if (handler != null)
            {
                handler(this, new ContextChangedEventArgs(data));
            }
        }
    }
}
