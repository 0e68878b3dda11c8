using System;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// The package's tool windows.
    /// </summary>
    public interface IToolWindowService
    {
        /// <summary>
        /// The tool window, created by the IDE when it is not yet; null when the IDE cannot create it.
        /// </summary>
        IToolWindow GetToolWindow(ToolWindowInfo info);

        /// <summary>
        /// Whether the IDE shows the tool window already, as it restores the windows of the last session.
        /// </summary>
        bool GetLastVisibleState(Guid toolWindowId);
    }
}
