using Telerik.JustCode.Services;

namespace Telerik.JustCode.UserInterface.Commands
{
    /// <summary>
    /// The sub-menu of the product's menu that opens its tool windows.
    /// </summary>
    public sealed class WindowsSubMenu : DynamicMenu
    {
        public static readonly WindowsSubMenu Instance = new WindowsSubMenu();

        private WindowsSubMenu()
        {
        }
    }
}
