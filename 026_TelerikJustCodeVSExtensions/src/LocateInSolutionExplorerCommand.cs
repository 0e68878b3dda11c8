/*
 * Adds a command that scrolls Solution Explorer to the currently open document and highlights it.
 * The command appears under the Navigate submenu and binds Shift+Alt+L in each of the four
 * profiles it recognises. There is no CanExecute override. Instead, OnExecute checks both that the
 * Solution Explorer service exists and that it can locate the current document before asking it to
 * do so.
 */
using System.Collections.Generic;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.KeyBindings;
using Telerik.JustCode.Services;
using Telerik.JustCode.UserInterface.Icons;

using Telerik.JustCode.EngineContextCommands;

namespace Telerik.JustCode.VSExtensions
{
	[System.ComponentModel.Composition.Export(typeof(Telerik.JustCode.Services.JustCodeCommand))]
	public class LocateInSolutionExplorerCommand : JustCodeCommand
	{
		public override int VSCommandId
		{
			get { return 97; }
		}

		/// <summary>
		/// Public and static so other code can name this command without an instance; Identifier
		/// returns this value.
		/// </summary>
		public static readonly string CommandIdentifier = "LocateInSolutionExplorer";

		public override CommandKeyMappingWindowSection KeyMappingWindowSection
		{
			get { return CommandKeyMappingWindowSection.Solution; }
		}

		public override string Identifier
		{
			get { return CommandIdentifier; }
		}

		public override string Text
		{
			get { return "&Locate In Solution Explorer"; }
		}

		public override string Tooltip
		{
			get { return "Allows you to quickly find the currently opened file in Solution Explorer. JustCode automatically scrolls to the file and highlights it."; }
		}

		public override System.Drawing.Image Icon
		{
			// The icon is loaded by file name on every read of this property; nothing here caches
			// it.
			get { return JustCodeIcons.LoadIcon("locate-in-solution-explorer.png"); }
		}

		public override IEnumerable<JustCodeCommandMenuEntry> DynamicMenuEntryLocations
		{
			get
			{
				yield return new JustCodeCommandMenuEntry(
					NavigateSubMenu.Instance,
					150,
					100
				);
			}
		}

		/// <summary>
		/// Iterator method: each of the four listed profiles yields one identical global
		/// Shift+Alt+L binding. Any other profile matches no case, so the caller gets an empty
		/// sequence and no shortcut.
		/// </summary>
		public override IEnumerable<KeyBinding> GetKeyBindings(KeyBindingProfile profile)
		{
			switch (profile)
			{
				case KeyBindingProfile.VisualStudio:
					yield return new KeyBinding(
						KeyBindingScope.Global,
						new KeyCombination(KeyboardModifierKeys.Shift | KeyboardModifierKeys.Alt, KeyboardKey.L),
						null
					);
					break;

				case KeyBindingProfile.Resharper:
					yield return new KeyBinding(
						KeyBindingScope.Global,
						new KeyCombination(KeyboardModifierKeys.Shift | KeyboardModifierKeys.Alt, KeyboardKey.L),
						null
					);
					break;

				case KeyBindingProfile.Dev10:
					yield return new KeyBinding(
						KeyBindingScope.Global,
						new KeyCombination(KeyboardModifierKeys.Shift | KeyboardModifierKeys.Alt, KeyboardKey.L),
						null
					);
					break;

				case KeyBindingProfile.VisualAssist:
					yield return new KeyBinding(
						KeyBindingScope.Global,
						new KeyCombination(KeyboardModifierKeys.Shift | KeyboardModifierKeys.Alt, KeyboardKey.L),
						null
					);
					break;
			}
		}

		protected override void OnExecute(IJustCodeServiceContainer serviceContainer)
		{
      // Both conditions must hold. If the service is missing or the document cannot be located,
      // execution does nothing and reports nothing.
      if (serviceContainer.SolutionExplorerService != null && serviceContainer.SolutionExplorerService.CanLocateCurrentDocument())
      {
        serviceContainer.SolutionExplorerService.LocateCurrentDocument();
      }
    }
	}
}
