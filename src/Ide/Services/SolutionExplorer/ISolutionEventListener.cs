using System;

namespace Telerik.JustCode.Services.SolutionExplorer
{
    /// <summary>
    /// Hears the IDE's solution callbacks and tells of a solution opened, closed or its projects upgraded.
    /// </summary>
    public interface ISolutionEventListener
    {
        event EventHandler SolutionOpened;

        event EventHandler SolutionClosed;

        event EventHandler ProjectUpgraded;

        void Initialize(EnvDTE.DTE dte);
    }
}
