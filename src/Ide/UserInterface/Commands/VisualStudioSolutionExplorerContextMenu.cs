/*
 * Holds the single Solution Explorer context menu as a dynamic menu; the private constructor
 * leaves Instance as the only object of the type.
 */
using Telerik.JustCode.Services;

namespace Telerik.JustCode.UserInterface.Commands
{
    /// <summary>
    /// The Solution Explorer's context menu.
    /// </summary>
    public sealed class VisualStudioSolutionExplorerContextMenu : DynamicMenu
    {
        public static readonly VisualStudioSolutionExplorerContextMenu Instance = new VisualStudioSolutionExplorerContextMenu();

        private VisualStudioSolutionExplorerContextMenu()
        {
        }
    }
}
