/*
 * Adds a Solution Explorer context-menu command that opens Windows Explorer with each selected
 * file, folder, solution item or project highlighted. CanExecute and OnExecute apply the same
 * selection filter through GetSelectedFilesAndFolders. As a result, the command is enabled only
 * while at least one qualifying item is selected. Each item starts its own explorer.exe process,
 * and a failure is logged without stopping the remaining items.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.Services;
using Telerik.JustCode.UserInterface.Commands;
using Telerik.JustCode.Common;

using Telerik.JustCode.CommonLanguageModel;
using System.Diagnostics;

namespace Telerik.JustCode.VSExtensions
{
	[System.ComponentModel.Composition.Export(typeof(Telerik.JustCode.Services.JustCodeCommand))]
	public class OpenContainingFolderCommand : JustCodeCommand
	{
		public static readonly string CommandIdentifier = "OpenContainingFolder";

		public override int VSCommandId
		{
			get { return 145; }
		}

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
			get { return "Open Containing Folder"; }
		}

		public override string Tooltip
		{
			get { return "Opens the containing folder of the selected file(s)."; }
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

		public override bool CanExecute(IJustCodeServiceContainer serviceContainer)
		{
			if (serviceContainer == null || serviceContainer.SolutionExplorerService == null)
			{
				return false;
			}

			// Any stops at the first qualifying item, so large selections are not fully scanned
			// just to enable the command.
			return GetSelectedFilesAndFolders(serviceContainer).Any();
		}

		private IEnumerable<ISelectedItem> GetSelectedFilesAndFolders(IJustCodeServiceContainer serviceContainer)
		{
			// Returns a lazy query, so the current selection is read again each time the result is
			// enumerated rather than once here.
			return serviceContainer.SolutionExplorerService.GetCurrentlySelectedItems().Where(x => x.IsPhysicalFile() || x.IsPhysicalFolder() || x.IsSolutionItem() || x.IsProject());
		}

		protected override void OnExecute(IJustCodeServiceContainer serviceContainer)
		{
			if (serviceContainer == null || serviceContainer.SolutionExplorerService == null)
			{
				return;
			}

			var currentlySelectedItems = GetSelectedFilesAndFolders(serviceContainer);

			foreach (var item in currentlySelectedItems)
			{
				try
				{
					// A path such as C:\My Files\a.cs becomes the argument /select, "C:\My
					// Files\a.cs". The quotes keep a path with spaces as one argument.
					System.Diagnostics.Process.Start("explorer.exe", "/select, \"" + item.FilePath.Path + "\"");
				}
				catch (System.Exception ex)
				{
					// Catching per item lets the loop go on to the remaining selected items after
					// one launch fails.
					Logger.LogException(ex);
				}
			}
		}
	}
}
