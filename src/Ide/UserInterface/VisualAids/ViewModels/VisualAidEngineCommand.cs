using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.Engine;
using Telerik.JustCode.Services;

namespace Telerik.JustCode.UserInterface.VisualAids.ViewModels
{
    /// <summary>
    /// An engine command as an entry of the visual aid's menu: it can execute when the engine named it available
    /// in the selection context it last described, and has the engine perform it on that selection.
    /// </summary>
    public class VisualAidEngineCommand : JustCodeCommand
    {
        private readonly ICommandDefinition definition;
        private readonly VisualAidViewModel viewModel;
        private readonly int priority;

        public VisualAidEngineCommand(ICommandDefinition definition, VisualAidViewModel viewModel, int priority)
        {
            this.definition = definition;
            this.viewModel = viewModel;
            this.priority = priority;
        }

        public override string Identifier
        {
            get { return this.definition.CommandIdentifier; }
        }

        public override string Text
        {
            get { return this.definition.Text; }
        }

        public override bool IsVSCommand
        {
            get { return false; }
        }

        public override IEnumerable<JustCodeCommandMenuEntry> DynamicMenuEntryLocations
        {
            get { yield return new JustCodeCommandMenuEntry(VisualAidMenu.Instance, 0, this.priority); }
        }

        public override bool CanExecute(IJustCodeServiceContainer serviceContainer)
        {
            var context = this.viewModel.Context;
            return context != null && context.AvailableCommands.Any(c => c.CommandIdentifier == this.Identifier);
        }

        protected override void OnExecute(IJustCodeServiceContainer serviceContainer)
        {
            serviceContainer.GetService<IEngine>().PerformCommand(this.Identifier, this.viewModel.Context.SelectionContext);
        }
    }
}
