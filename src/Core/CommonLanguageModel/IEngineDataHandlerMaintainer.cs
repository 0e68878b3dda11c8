namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// Keeps the handlers to which engine data is routed by its type.
    /// </summary>
    public interface IEngineDataHandlerMaintainer
    {
        void AddDataHandler<T>(IEngineDataHandler<T> handler) where T : IEngineData;

        void AddDataHandler(object handler);
    }
}
