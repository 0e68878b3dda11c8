using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Services;

namespace Telerik.JustCode.UserInterface.VisualAids.ViewModels
{
    /// <summary>
    /// The commands of the visual aid's menu, by identifier: the exported engine commands (available where the
    /// engine last said so) and the IDE side's commands that place themselves in the visual aid's menu or its
    /// sub-menus.
    /// </summary>
    public class VisualAidViewModel : IDisposable
    {
        private readonly IJustCodeServiceContainer serviceContainer;
        private readonly ISelectionContextCommandAvailabilityHandler contextHandler;
        private readonly HashSet<DynamicSubMenu> subMenus = new HashSet<DynamicSubMenu>();

        public VisualAidViewModel(IJustCodeServiceContainer serviceContainer)
        {
            this.serviceContainer = serviceContainer;
            this.VisualAidsCommands = new Dictionary<string, JustCodeCommand>();
            foreach (ICommandDefinition definition in serviceContainer.GetServices<ICommandDefinition>())
            {
                this.VisualAidsCommands[definition.CommandIdentifier] = new VisualAidEngineCommand(definition, this, this.VisualAidsCommands.Count);
            }

            var commands = serviceContainer.GetServices<JustCodeCommand>().Concat(serviceContainer.GetServices<JustCodeCommandCollection>().SelectMany(c => c));
            foreach (JustCodeCommand command in commands.Where(c => c.DynamicMenuEntryLocations.Any(e => this.IsInVisualAid(e.Menu))))
            {
                this.VisualAidsCommands[command.Identifier] = command;
            }

            this.contextHandler = serviceContainer.GetService<ISelectionContextCommandAvailabilityHandler>();
        }

        public IDictionary<string, JustCodeCommand> VisualAidsCommands { get; private set; }

        /// <summary>
        /// Set for the files of metadata, whose editor is read-only.
        /// </summary>
        public bool ShouldListenToKeyUpEditorEvents { get; set; }

        /// <summary>
        /// The selection context the engine described last.
        /// </summary>
        public SelectionContextCommandAvailability Context
        {
            get { return this.contextHandler != null ? this.contextHandler.CurrentContext : null; }
        }

        /// <summary>
        /// The entries of a menu of the visual aid (VisualAidMenu.Instance is its root) by group and priority:
        /// the commands in it that can execute now, and the sub-menus under it that have entries.
        /// </summary>
        public IList<object> GetEntries(DynamicMenu menu)
        {
            var entries = new List<KeyValuePair<DynamicMenuEntryLocation, object>>();
            foreach (JustCodeCommand command in this.VisualAidsCommands.Values)
            {
                foreach (JustCodeCommandMenuEntry entry in command.DynamicMenuEntryLocations.Where(e => e.Menu == menu))
                {
                    if (command.CanExecute(this.serviceContainer))
                    {
                        entries.Add(new KeyValuePair<DynamicMenuEntryLocation, object>(entry.Location, command));
                    }
                }
            }

            foreach (DynamicSubMenu subMenu in this.subMenus.Where(s => s.Parent == menu && this.GetEntries(s).Count > 0))
            {
                entries.Add(new KeyValuePair<DynamicMenuEntryLocation, object>(subMenu.Location, subMenu));
            }

            return entries.OrderBy(e => e.Key.Group).ThenBy(e => e.Key.Priority).Select(e => e.Value).ToList();
        }

        public void Execute(JustCodeCommand command)
        {
            command.Execute(this.serviceContainer);
        }

        private bool IsInVisualAid(DynamicMenu menu)
        {
            var subMenu = menu as DynamicSubMenu;
            if (subMenu != null && this.IsInVisualAid(subMenu.Parent))
            {
                this.subMenus.Add(subMenu);
                return true;
            }

            return menu == VisualAidMenu.Instance;
        }

        /// <summary>
        /// The view model holds no subscription or resource of its own.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
