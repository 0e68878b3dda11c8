using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CommonLanguageModel.KeyBindings;

namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// The base of the engine's command modules. Besides what the engine performs, a command tells
    /// the IDE side how to show it: icon, tooltip, menu places, key bindings and key mapping section;
    /// by default it shows nowhere and has no keys.
    /// </summary>
    public abstract class CommandModuleBase : ICommandDefinition, IEngineModule
    {
        /// <summary>
        /// Priorities in the code editor's context menu: the statement group and the refactor group.
        /// </summary>
        protected const int StatementContextMenu = 700;

        protected const int RefactorContextMenu = 600;

        public abstract string CommandIdentifier { get; }

        public virtual int VSCommandId
        {
            get { return -1; }
        }

        public abstract string Text { get; }

        public virtual CommandKeyMappingWindowSection KeyMappingWindowSection
        {
            get { return CommandKeyMappingWindowSection.None; }
        }

        /// <summary>
        /// The icon's resource name; null for none.
        /// </summary>
        public virtual string IconName
        {
            get { return null; }
        }

        public virtual string Tooltip
        {
            get { return null; }
        }

        public virtual IEnumerable<CommandMenuLocation> MenuLocations
        {
            get { return Enumerable.Empty<CommandMenuLocation>(); }
        }

        public virtual IEnumerable<KeyBinding> GetKeyBindings(KeyBindingProfile profile)
        {
            return Enumerable.Empty<KeyBinding>();
        }

        /// <summary>
        /// Whether the editor shows the visual aid tag for the command where it can execute.
        /// </summary>
        public virtual bool ShouldShowVisualAidTag(SolutionModel solutionModel, SelectionContext context)
        {
            return false;
        }

        public abstract bool CanExecute(SolutionModel solutionModel, SelectionContext context);

        public abstract void Execute(SolutionModel solutionModel, SelectionContext context);

        /// <summary>
        /// The command in the code editor's context menu and in the main menu's code menu, at the priorities.
        /// </summary>
        protected IEnumerable<CommandMenuLocation> PlaceInCodeMenus(int contextMenuPriority, int mainMenuPriority)
        {
            return new[]
            {
                new CommandMenuLocation(CommandMenuLocation.CodeContextMenu, contextMenuPriority),
                new CommandMenuLocation(CommandMenuLocation.CodeMainMenu, mainMenuPriority),
            };
        }

        /// <summary>
        /// The command in the code editor's refactor context menu and in the main menu's refactor menu, at the priorities.
        /// </summary>
        protected IEnumerable<CommandMenuLocation> PlaceInRefactorMenus(int contextMenuPriority, int mainMenuPriority)
        {
            return new[]
            {
                new CommandMenuLocation(CommandMenuLocation.RefactorContextMenu, contextMenuPriority),
                new CommandMenuLocation(CommandMenuLocation.RefactorMainMenu, mainMenuPriority),
            };
        }
    }
}
