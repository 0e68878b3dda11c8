using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Engine;

namespace Telerik.JustCode.LanguageFrontend.Dotnet
{
    /// <summary>
    /// The configuration of an engine for .NET solutions, with the languages it supports.
    /// </summary>
    public class DotnetEngineConfigurationStrategy : IEngineConfigurationStrategy
    {
        public DotnetEngineConfigurationStrategy(IEngineLanguageSupport languageSupport)
        {
            this.LanguageSupport = languageSupport;
        }

        public IEngineLanguageSupport LanguageSupport { get; private set; }
    }
}
