namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// A place of a command in the IDE's menus: the menu and the command's priority in it (lower first).
    /// </summary>
    public class CommandMenuLocation
    {
        /// <summary>
        /// The context menu of the code editor.
        /// </summary>
        public const string CodeContextMenu = "CodeContextMenu";

        /// <summary>
        /// The extension's menu of code commands in the main menu.
        /// </summary>
        public const string CodeMainMenu = "CodeMainMenu";

        public const string RefactorContextMenu = "RefactorContextMenu";

        public const string RefactorMainMenu = "RefactorMainMenu";

        public CommandMenuLocation(string menu, int priority)
        {
            this.Menu = menu;
            this.Priority = priority;
        }

        public string Menu { get; private set; }

        public int Priority { get; private set; }
    }
}
