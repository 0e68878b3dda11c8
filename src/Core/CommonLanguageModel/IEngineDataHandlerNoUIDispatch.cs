using System;

namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// Handles the engine data of type T on the thread that receives it, before any dispatch to the UI thread.
    /// </summary>
    public interface IEngineDataHandlerNoUIDispatch<T>
    {
        void HandleData(T data, Action<IContinuableEngineData> continueInEngine);
    }
}
