using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using Telerik.JustCode.CloudSync;
using Telerik.JustCode.Services;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.Application
{
    /// <summary>
    /// Answers service requests from the application's composition. The application points it at
    /// the container of the open solution while one is open, which also reaches the parts of the
    /// startup container, and back at the startup container when the solution closes.
    /// </summary>
    internal class CompositionServiceContainer : IJustCodeServiceContainer
    {
        private readonly ISettingsService settingsService;
        private volatile ExportProvider exportProvider;

        public CompositionServiceContainer(ExportProvider exportProvider, ISettingsService settingsService)
        {
            this.exportProvider = exportProvider;
            this.settingsService = settingsService;
        }

        public ISettingsService SettingsService
        {
            get { return settingsService; }
        }

        public IApplicationService ApplicationService
        {
            get { return this.GetService<IApplicationService>(); }
        }

        public IEditorService EditorService
        {
            get { return this.GetService<IEditorService>(); }
        }

        public ICodeMarkerService ErrorService
        {
            get { return this.GetService<ICodeMarkerService>(); }
        }

        public ISolutionExplorerService SolutionExplorerService
        {
            get { return this.GetService<ISolutionExplorerService>(); }
        }

        public IAutomaticSettingsSyncService AutomaticSettingsSyncService
        {
            get { return this.GetService<IAutomaticSettingsSyncService>(); }
        }

        public ExportProvider ExportProvider
        {
            get { return exportProvider; }
            set { exportProvider = value; }
        }

        public T GetService<T>() where T : class
        {
            return exportProvider.GetExportedValueOrDefault<T>();
        }

        public IEnumerable<T> GetServices<T>()
        {
            return exportProvider.GetExportedValues<T>();
        }
    }
}
