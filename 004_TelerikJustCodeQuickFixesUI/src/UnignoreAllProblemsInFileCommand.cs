/*
 * Exported command that asks the QuickFixesUI service to unignore every marker in the current
 * file. It is enabled by QueryShowUnignoreCommands, a separate check from the one that governs the
 * two ignore-all commands.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.Services;

namespace Telerik.JustCode.QuickFixesUI
{
	[Export(typeof(JustCodeCommand))]
	public class UnignoreAllProblemsInFileCommand : JustCodeCommand
	{
		public static readonly string CommandIdentifier = "UnignoreAllProblemsInFile";

		public override int VSCommandId
		{
			get
			{
				return 142;
			}
		}

		public override CommandKeyMappingWindowSection KeyMappingWindowSection
		{
			get
			{
				return CommandKeyMappingWindowSection.TextEditor;
			}
		}

		public override string Identifier
		{
			get
			{
				return UnignoreAllProblemsInFileCommand.CommandIdentifier;
			}
		}

		public override string Text
		{
			get
			{
				return "Unignore All Problems in This File";
			}
		}

		public override IEnumerable<JustCodeCommandMenuEntry> DynamicMenuEntryLocations
		{
			get
			{
				// Value 130 follows the 110 and 120 of the ignore-all commands under the shared
				// 200 in the quick-fixes menu.
				yield return new JustCodeCommandMenuEntry(QuickFixesVisualAidMenu.Instance, 200, 130);
			}
		}

		public override bool CanExecute(IJustCodeServiceContainer serviceContainer)
		{
			return serviceContainer.GetService<QuickFixesUI>() != null && serviceContainer.GetService<QuickFixesUI>().QueryShowUnignoreCommands();
		}

		protected override void OnExecute(IJustCodeServiceContainer serviceContainer)
		{
			QuickFixesUI service = serviceContainer.GetService<QuickFixesUI>();
			if (service != null)
			{
				// Skipped when the service is missing at execution time, even if CanExecute had
				// found it.
				service.UnignoreAllMarkersInFile();
			}
		}
	}
}
