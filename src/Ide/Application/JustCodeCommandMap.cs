using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using Telerik.JustCode.Common;
using Telerik.JustCode.Services;

namespace Telerik.JustCode.Application
{
    /// <summary>
    /// The application core's table of the exported JustCodeCommands that are IDE commands, by
    /// their id in the package's command group, and the way the IDE's requests reach them.
    /// </summary>
    public class JustCodeCommandMap : ICommandRegistry
    {
        private readonly Guid commandSet;
        private readonly Dictionary<VSUniqueGuidId, JustCodeCommand> commands = new Dictionary<VSUniqueGuidId, JustCodeCommand>();

        public JustCodeCommandMap(Guid commandSet)
        {
            this.commandSet = commandSet;
        }

        /// <summary>
        /// Maps each exported command that is an IDE command and has an id. A command that cannot
        /// be created is logged and left out; of two with the same id the later one is kept.
        /// </summary>
        public void Map(ExportProvider exports)
        {
            this.commands.Clear();
            foreach (Lazy<JustCodeCommand> export in exports.GetExports<JustCodeCommand>())
            {
                try
                {
                    JustCodeCommand command = export.Value;
                    if (command.IsVSCommand && command.VSCommandId >= 0)
                    {
                        this.commands[new VSUniqueGuidId(this.commandSet, command.VSCommandId)] = command;
                    }
                }
                catch (CompositionException ex)
                {
                    Logger.LogException(ex);
                }
            }
        }

        public IEnumerable<JustCodeCommand> VSCommands
        {
            get { return this.commands.Values; }
        }

        public void Clear()
        {
            this.commands.Clear();
        }

        /// <summary>
        /// Runs the mapped command when it can execute now. False when no command has the id.
        /// </summary>
        public bool Perform(VSUniqueGuidId commandId, IJustCodeServiceContainer serviceContainer)
        {
            JustCodeCommand command;
            if (!this.commands.TryGetValue(commandId, out command))
            {
                return false;
            }

            if (command.CanExecute(serviceContainer))
            {
                command.Execute(serviceContainer);
            }

            return true;
        }

        /// <summary>
        /// For a mapped command: whether it can execute now, and its text. False when no command has the id.
        /// </summary>
        public bool TryQueryStatus(VSUniqueGuidId commandId, IJustCodeServiceContainer serviceContainer, out bool canExecute, ref string commandText)
        {
            JustCodeCommand command;
            canExecute = false;
            if (!this.commands.TryGetValue(commandId, out command))
            {
                return false;
            }

            canExecute = command.CanExecute(serviceContainer);
            commandText = command.Text;
            return true;
        }
    }
}
