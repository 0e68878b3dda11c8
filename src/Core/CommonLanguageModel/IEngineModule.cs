namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// A part that the engine composes through MEF (analyzers, commands, naming rules, formatters...).
    /// </summary>
    public interface IEngineModule
    {
    }
}
