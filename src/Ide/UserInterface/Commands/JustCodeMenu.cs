using Telerik.JustCode.Services;

namespace Telerik.JustCode.UserInterface.Commands
{
    /// <summary>
    /// The product's menu in the IDE's main menu.
    /// </summary>
    public sealed class JustCodeMenu : DynamicMenu
    {
        public static readonly JustCodeMenu Instance = new JustCodeMenu();

        private JustCodeMenu()
        {
        }
    }
}
