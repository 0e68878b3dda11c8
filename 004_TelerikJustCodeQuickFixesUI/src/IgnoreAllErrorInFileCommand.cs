/*
 * Exported command that asks the QuickFixesUI service to ignore every error in the current file.
 * It sits in the quick-fixes visual aid menu and is enabled only when the service reports that
 * ignore commands should be shown.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.Services;

namespace Telerik.JustCode.QuickFixesUI
{
	[Export(typeof(JustCodeCommand))]
	public class IgnoreAllErrorInFileCommand : JustCodeCommand
	{
		public static readonly string CommandIdentifier = "IgnoreAllErrorsInFile";

		public override int VSCommandId
		{
			get
			{
				return 86;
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
				return IgnoreAllErrorInFileCommand.CommandIdentifier;
			}
		}

		public override string Text
		{
			get
			{
				return "Ignore All Errors in This File";
			}
		}

		public override IEnumerable<JustCodeCommandMenuEntry> DynamicMenuEntryLocations
		{
			get
			{
				// Shares the value 200 with the configuration slots and the other file-wide
				// commands; its 110 differs from their 0 to 24, 120 and 130.
				yield return new JustCodeCommandMenuEntry(QuickFixesVisualAidMenu.Instance, 200, 110);
			}
		}

		public override bool CanExecute(IJustCodeServiceContainer serviceContainer)
		{
			// The service is fetched twice; a null first result stops evaluation before
			// QueryShowIgnoreCommands is called.
			return serviceContainer.GetService<QuickFixesUI>() != null && serviceContainer.GetService<QuickFixesUI>().QueryShowIgnoreCommands();
		}

		protected override void OnExecute(IJustCodeServiceContainer serviceContainer)
		{
			QuickFixesUI service = serviceContainer.GetService<QuickFixesUI>();
			if (service != null)
			{
				service.IgnoreAllErrorsInFile();
			}
		}
	}
}
