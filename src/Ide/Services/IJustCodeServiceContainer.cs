using System.Collections.Generic;
using Telerik.JustCode.CloudSync;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// The services and parts of the running application, as the IDE-side code asks for them.
    /// </summary>
    public interface IJustCodeServiceContainer
    {
        ISettingsService SettingsService { get; }

        IEditorService EditorService { get; }

        IApplicationService ApplicationService { get; }

        ICodeMarkerService ErrorService { get; }

        ISolutionExplorerService SolutionExplorerService { get; }

        IAutomaticSettingsSyncService AutomaticSettingsSyncService { get; }

        /// <summary>
        /// The single part that exports T, or null when none does.
        /// </summary>
        T GetService<T>() where T : class;

        /// <summary>
        /// Every part that exports T; empty when none does.
        /// </summary>
        IEnumerable<T> GetServices<T>();
    }
}
