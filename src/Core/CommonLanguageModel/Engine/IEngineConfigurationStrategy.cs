using Telerik.JustCode.CommonLanguageModel.Abstraction;

namespace Telerik.JustCode.CommonLanguageModel.Engine
{
    /// <summary>
    /// How an engine is configured for a kind of solution, with the languages it supports.
    /// </summary>
    public interface IEngineConfigurationStrategy
    {
        IEngineLanguageSupport LanguageSupport { get; }
    }
}
