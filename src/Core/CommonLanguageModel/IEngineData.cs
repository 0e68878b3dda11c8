namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// Data that the engine sends to the handlers registered on the IDE side.
    /// </summary>
    public interface IEngineData
    {
    }
}
