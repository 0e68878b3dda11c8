using System.Collections.Generic;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Engine;
using Telerik.JustCode.CommonLanguageModel.ProjectContexts;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.Engine
{
    /// <summary>
    /// Makes what the engine is composed of: its modules, its file languages and the registration
    /// of the settings types.
    /// </summary>
    public interface IEngineModuleFactory
    {
        void SetExtensionModules(List<string> extensionModules);

        List<IEngineModule> CreateModules(Model model);

        IEnumerable<IProjectContextFactory> CreateProjectContextFactories(Model model);

        IFileLanguage[] CreateFileLanguages(Model model);

        IEngineLanguageSupport CreateLanguageSupportService();

        IEngineConfigurationStrategy CreateEngineConfigurationStrategy();

        void SetMetadataCachePath(string cachePath);

        void ConfigureSettingsService(ISettingsService settingsService);
    }
}
