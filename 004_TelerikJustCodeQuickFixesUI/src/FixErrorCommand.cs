/*
 * Exported command that opens the quick-fix list for the current editor position. It reports a
 * host command ID, binds to Ctrl+Period in the text editor, and appears in the main menu and
 * toolbar, with the quick-fixes visual aid menu as its dependent menu. On execute it gives the
 * QuickFixesUI service a callback that expands that menu's FIX entry, then asks the service to run
 * FixError.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.KeyBindings;
using Telerik.JustCode.Services;
using Telerik.JustCode.UserInterface.Commands;
using Telerik.JustCode.UserInterface.Icons;
using Telerik.JustCode.UserInterface.VisualAids;

namespace Telerik.JustCode.QuickFixesUI
{
	[Export(typeof(JustCodeCommand))]
	public class FixErrorCommand : JustCodeCommand
	{
		/// <summary>
		/// Serves both as this command's Identifier and as the entry name passed when the visual
		/// aid is expanded.
		/// </summary>
		public static readonly string CommandIdentifier = "FixError";

		public static readonly string CommmandIdentifier = "FixError";

		public override int VSCommandId
		{
			get
			{
				return 65;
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
				return FixErrorCommand.CommandIdentifier;
			}
		}

		public override string Text
		{
			get
			{
				return "Fi&x...";
			}
		}

		public override string Tooltip
		{
			get
			{
				return "Shows available quick fixes and hints in current context";
			}
		}

		public override Image Icon
		{
			get
			{
				return JustCodeIcons.LoadIcon("fix.png");
			}
		}

		public override IEnumerable<KeyBinding> GetKeyBindings(KeyBindingProfile profile)
		{
			// The default profile gets Ctrl+Period and Ctrl+Shift+Period, the other three named
			// profiles get only Ctrl+Period, and any other profile yields no bindings.
			switch (profile) {
			case KeyBindingProfile.Default:
				yield return new KeyBinding(KeyBindingScope.TextEditor, new KeyCombination(KeyboardModifierKeys.Control, KeyboardKey.Period), null);
				yield return new KeyBinding(KeyBindingScope.TextEditor, new KeyCombination(KeyboardModifierKeys.Control | KeyboardModifierKeys.Shift, KeyboardKey.Period), null);
				yield break;
			case KeyBindingProfile.DevExpress:
				yield return new KeyBinding(KeyBindingScope.TextEditor, new KeyCombination(KeyboardModifierKeys.Control, KeyboardKey.Period), null);
				yield break;
			case KeyBindingProfile.Resharper:
				yield return new KeyBinding(KeyBindingScope.TextEditor, new KeyCombination(KeyboardModifierKeys.Control, KeyboardKey.Period), null);
				yield break;
			case KeyBindingProfile.SmartAssembly:
				yield return new KeyBinding(KeyBindingScope.TextEditor, new KeyCombination(KeyboardModifierKeys.Control, KeyboardKey.Period), null);
				yield break;
			default:
				yield break;
			}
		}

		public override DynamicMenu DependantMenu
		{
			get
			{
				return QuickFixesVisualAidMenu.Instance;
			}
		}

		public override IEnumerable<JustCodeCommandMenuEntry> DynamicMenuEntryLocations
		{
			get
			{
				yield return new JustCodeCommandMenuEntry(JustCodeMenu.Instance, 100, 100);
				yield return new JustCodeCommandMenuEntry(JustCodeToolbar.Instance, 100, 500);
			}
		}

		public override bool CanExecute(IJustCodeServiceContainer serviceContainer)
		{
			// Enabled only when the QuickFixesUI service exists and reports that the fix command
			// should be shown.
			return serviceContainer.GetService<QuickFixesUI>() != null && serviceContainer.GetService<QuickFixesUI>().QueryShowFixErrorCommand();
		}

		protected override void OnExecute(IJustCodeServiceContainer serviceContainer)
		{
			// The visual aid manager is looked up only when the callback runs, not when the
			// command executes.
			Action executeFixErrorCommand = delegate()
			{
				IVisualAidManager service2 = serviceContainer.GetService<IVisualAidManager>();
				service2.ExpandVisualAidAt(QuickFixesVisualAidMenu.LongMenuHeaderCaption, FixErrorCommand.CommandIdentifier);
			};
			QuickFixesUI service = serviceContainer.GetService<QuickFixesUI>();
			if (service != null)
			{
				// The callback is assigned before FixError is called, so the service already holds
				// it while FixError runs. If the service is missing, nothing happens.
				service.ExecuteFixErrorCommand = executeFixErrorCommand;
				service.FixError();
			}
		}
	}
}
