using System;
using System.ComponentModel.Composition;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.UserInterface;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// Receives the engine's description of the editor selection (the answer to the application's context
    /// request) and raises ContextChanged with it.
    /// </summary>
    [Export(typeof(IUIModule))]
    [Export(typeof(ISelectionContextCommandAvailabilityHandler))]
    public class SelectionContextCommandAvailabilityHandler : IUIModule, ISelectionContextCommandAvailabilityHandler, IEngineDataHandler<SelectionContextCommandAvailability>
    {
        public event EventHandler<ContextChangedEventArgs> ContextChanged;

        public void Initialize()
        {
        }

        public void HandleData(SelectionContextCommandAvailability data, Action<IContinuableEngineData> continueInEngine)
        {
            var handler = this.ContextChanged;
            if (handler != null)
            {
                handler(this, new ContextChangedEventArgs(data));
            }
        }
    }
}
