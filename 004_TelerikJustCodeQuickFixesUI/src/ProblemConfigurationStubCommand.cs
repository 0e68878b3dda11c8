/*
 * Provides twenty-five numbered submenu slots, each holding four problem-dependent commands:
 * ignore, change type, find same group and report. When asked whether it can run, a slot fetches
 * its marker from the QuickFixesUI service, looks up the marker's group, sets its caption from the
 * group description and pushes the marker into all four children. The children see the right
 * marker only after the slot's CanExecute has run; the slot itself does nothing on execute.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Services;
using Telerik.JustCode.UserInterface.Commands;

namespace Telerik.JustCode.QuickFixesUI
{
	public class ProblemConfigurationStubCommand : JustCodeCommand, ICommandsCollectionHolder
	{
		[Export(typeof(JustCodeCommandCollection))]
		public static JustCodeCommandCollection ConfigurationCommands;

		/// <summary>
		/// Each slot owns its own four command instances, so markers pushed into one slot's
		/// children never reach another slot's.
		/// </summary>
		private readonly JustCodeCommandCollection commands;

		private readonly string identifier;

		private string text;

		private CodeMarker codeMarker;

		public JustCodeCommandCollection Commands
		{
			get
			{
				return this.commands;
			}
		}

		static ProblemConfigurationStubCommand()
		{
			ProblemConfigurationStubCommand.ConfigurationCommands = new JustCodeCommandCollection(25);
			for (int i = 0; i < 25; i++)
			{
				ProblemConfigurationStubCommand item = new ProblemConfigurationStubCommand(i);
				ProblemConfigurationStubCommand.ConfigurationCommands.Add(item);
			}
		}

		public ProblemConfigurationStubCommand(int stubNumber)
		{
			this.StubNumber = stubNumber;
			this.identifier = "Configure_" + stubNumber;
			this.text = "Configure " + stubNumber;
			this.commands = new JustCodeCommandCollection(4);
			this.commands.Add(new IgnoreErrorOrWarningCommand());
			this.commands.Add(new ChangeProblemTypeCommand());
			this.commands.Add(new FindProblemsFromSameGroupCommand());
			this.commands.Add(new ReportGoodCodeRedCommand());
		}

		public int StubNumber { get; private set; }

		public override string Identifier
		{
			get
			{
				return this.identifier;
			}
		}

		public override string Text
		{
			get
			{
				return this.text;
			}
		}

		public override bool IsVSCommand
		{
			get
			{
				return false;
			}
		}

		public override IEnumerable<JustCodeCommandMenuEntry> DynamicMenuEntryLocations
		{
			get
			{
				yield return new JustCodeCommandMenuEntry(QuickFixesVisualAidMenu.Instance, 200, this.StubNumber);
			}
		}

		public override bool CanExecute(IJustCodeServiceContainer serviceContainer)
		{
			// Stays false unless the service, an error or warning marker at this slot number, and
			// a group for that marker are all found.
			bool flag = false;
			QuickFixesUI service = serviceContainer.GetService<QuickFixesUI>();
			if (service != null)
			{
				this.codeMarker = service.GetMarker(this.StubNumber);
				if (this.codeMarker != null && this.codeMarker.Appearance.IsErrorOrWarning())
				{
					CodeMarkerGroup groupForMarker = serviceContainer.ErrorService.GetGroupForMarker(this.codeMarker);
					if (groupForMarker != null)
					{
						// For a group described as Unused variable, the caption becomes Configure
						// "Unused variable".
						this.text = string.Format("Configure \"{0}\"", groupForMarker.Description);
						// Every item added in the constructor implements IProblemDependantCommand,
						// so this cast holds for all four.
						foreach (IProblemDependantCommand problemDependantCommand in this.commands)
						{
							problemDependantCommand.UpdateCodeMarker(this.codeMarker);
						}
						flag = true;
					}
				}
			}
			return flag;
		}

		protected override void OnExecute(IJustCodeServiceContainer serviceContainer)
		{
		}

		protected override void TrackFeature(Services.BusinessIntelligence.AnalyticsTracker analyticsTracker, Services.BusinessIntelligence.UiOrigin uiOrigin)
		{
		}

		public override bool ShouldShowVisualAidTag(IJustCodeServiceContainer serviceContainer)
		{
			return false;
		}
	}
}
