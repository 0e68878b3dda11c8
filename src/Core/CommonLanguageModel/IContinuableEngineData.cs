namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// Engine data that a handler may send back to the engine to continue its work.
    /// </summary>
    public interface IContinuableEngineData
    {
        bool CanBeSendAfterCommand { get; }

        bool CanBeSendRepeatedly { get; }
    }
}
