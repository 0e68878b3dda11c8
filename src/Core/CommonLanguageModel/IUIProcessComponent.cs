namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// A part of the engine that asks the user interface for data through the UI process.
    /// </summary>
    public interface IUIProcessComponent
    {
        void Init(UIProcess uiProcess);
    }
}
