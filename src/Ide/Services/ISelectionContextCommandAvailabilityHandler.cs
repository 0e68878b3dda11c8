using System;
using Telerik.JustCode.CommonLanguageModel.Data;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// Tells the IDE side when the engine has described the editor selection anew.
    /// </summary>
    public interface ISelectionContextCommandAvailabilityHandler
    {
        event EventHandler<ContextChangedEventArgs> ContextChanged;
    }
}
