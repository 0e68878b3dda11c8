using Telerik.JustCode.Services;

namespace Telerik.JustCode.EngineContextCommands
{
    /// <summary>
    /// The navigation commands' sub-menu of the product's menu.
    /// </summary>
    public sealed class NavigateSubMenu : DynamicMenu
    {
        public static readonly NavigateSubMenu Instance = new NavigateSubMenu();

        private NavigateSubMenu()
        {
        }
    }
}
