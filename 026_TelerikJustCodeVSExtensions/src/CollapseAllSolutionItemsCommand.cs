/*
 * Adds a Solution Explorer context-menu command that collapses the items under the current
 * selection. The class is exported as a JustCodeCommand for the host to discover. It is enabled
 * only when a Solution Explorer service exists, and running it passes the work to that service's
 * CollapseSelected.
 */
using System.Collections.Generic;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.Services;
using Telerik.JustCode.UserInterface.Commands;

namespace Telerik.JustCode.VSExtensions
{
	[System.ComponentModel.Composition.Export(typeof(Telerik.JustCode.Services.JustCodeCommand))]
	public class CollapseAllSolutionItemsCommand : JustCodeCommand
	{
		public override int VSCommandId
		{
			get { return 10; }
		}

		/// <summary>
		/// Public and static so other code can refer to this command by name without an instance;
		/// Identifier returns this same value.
		/// </summary>
		public static readonly string CommandIdentifier = "CollapseAllSolutionItems";

		public override CommandKeyMappingWindowSection KeyMappingWindowSection
		{
			get { return CommandKeyMappingWindowSection.Other; }
		}

		public override string Identifier
		{
			get { return CommandIdentifier; }
		}

		public override string Text
		{
			get { return "&Collapse All"; }
		}

		public override string Tooltip
		{
			get { return "Collapses all items in solution explorer for current selection."; }
		}

		public override IEnumerable<JustCodeCommandMenuEntry> DynamicMenuEntryLocations
		{
			get
			{
				yield return new JustCodeCommandMenuEntry(
					VisualStudioSolutionExplorerContextMenu.Instance,
					10,
					10
				);
			}
		}

		/// <summary>
		/// OnExecute uses the service without a null check of its own, so it relies on this test
		/// having passed.
		/// </summary>
		public override bool CanExecute(IJustCodeServiceContainer serviceContainer)
		{
			return serviceContainer.SolutionExplorerService != null;
		}

		protected override void OnExecute(IJustCodeServiceContainer serviceContainer)
		{
      serviceContainer.SolutionExplorerService.CollapseSelected();
		}
	}
}
