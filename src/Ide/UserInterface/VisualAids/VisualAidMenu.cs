using Telerik.JustCode.Services;

namespace Telerik.JustCode.UserInterface.VisualAids
{
    /// <summary>
    /// The menu that the visual aid opens in the editor.
    /// </summary>
    public sealed class VisualAidMenu : DynamicMenu
    {
        public static readonly VisualAidMenu Instance = new VisualAidMenu();

        private VisualAidMenu()
        {
        }
    }
}
