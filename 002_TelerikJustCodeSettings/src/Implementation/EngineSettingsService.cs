using System.ComponentModel.Composition;
using Telerik.JustCode.Settings.Options;

namespace Telerik.JustCode.Settings.Implementation
{
    /// <summary>
    /// Implementation of <see cref="SettingsService"/>.
    /// </summary>
    public sealed class EngineSettingsService : SettingsService
    {
        /// <summary>
        /// Doesn't do anything.
        /// </summary>
        protected override void InitializeGlobalSettingsChangedEvent()
        {
        }

        /// <summary>
        /// Executed when solution has been opened.
        /// </summary>
        /// <param name="slnPath">the path to the solution file.</param>
        protected override void SolutionOpenedImpl(string slnPath)
        {
            ClearSolutionDependentData(slnPath);
        }
    }
}
