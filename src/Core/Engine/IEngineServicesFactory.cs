using System.Collections.Generic;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.Engine
{
    /// <summary>
    /// Makes engines, in this process or in the analysis server, with the module factory and the
    /// metadata reader that go with them.
    /// </summary>
    public interface IEngineServicesFactory
    {
        IEngineModuleFactory ModuleFactory { get; }

        IMetadataReader MetadataReader { get; }

        void SetJustCodeExtensionModules(List<string> justCodeExtensionModules);

        IToolEngine CreateEngine(string name, ISettingsService settingsService);
    }
}
