using System;

namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// Handles the engine data of type T; continueInEngine hands data back to the engine.
    /// </summary>
    public interface IEngineDataHandler<T>
    {
        void HandleData(T data, Action<IContinuableEngineData> continueInEngine);
    }
}
