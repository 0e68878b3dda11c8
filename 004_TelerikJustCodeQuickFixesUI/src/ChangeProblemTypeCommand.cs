/*
 * Opens a dialog for changing the type of the problem that a code marker belongs to. The marker
 * arrives through UpdateCodeMarker, and CanExecute stays false until that has run. OnExecute then
 * hands the marker and four services to ChangeProblemTypeHelper. Analytics are keyed by the
 * marker's group.
 */
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Services;
using Telerik.JustCode.Services.BusinessIntelligence;
using Telerik.JustCode.UserInterface.Errors;

namespace Telerik.JustCode.QuickFixesUI
{
	public sealed class ChangeProblemTypeCommand : JustCodeCommand, IProblemDependantCommand
	{
		public static readonly string CommandIdentifier = "ChangeProblemType";
		/// <summary>
		/// Set only by UpdateCodeMarker; until then it is null, which keeps CanExecute false.
		/// </summary>
		private CodeMarker codeMarker;

		public override bool IsVSCommand
		{
			get
			{
				return false;
			}
		}

		public override string Identifier
		{
			get
			{
				return ChangeProblemTypeCommand.CommandIdentifier;
			}
		}

		public override string Text
		{
			get
			{
				return "Change problem type";
			}
		}

		public void UpdateCodeMarker(CodeMarker codeMarker)
		{
			this.codeMarker = codeMarker;
		}

		public override bool CanExecute(IJustCodeServiceContainer serviceContainer)
		{
			// All four services are checked here because OnExecute passes each one straight into
			// the helper without checking it again.
			return this.codeMarker != null && serviceContainer.ApplicationService != null && serviceContainer.SettingsService != null && serviceContainer.ErrorService != null && serviceContainer.AutomaticSettingsSyncService != null;
		}

		protected override void TrackFeature(AnalyticsTracker analyticsTracker, UiOrigin uiOrigin)
		{
			// Tracking is skipped when there is no group ID to report, so a marker without a group
			// produces no analytics call.
			if (analyticsTracker == null || this.codeMarker == null || this.codeMarker.GroupID == null)
			{
				return;
			}
			analyticsTracker.TrackFeature(this.Identifier, this.codeMarker.GroupID);
		}

		protected override void OnExecute(IJustCodeServiceContainer serviceContainer)
		{
			ChangeProblemTypeHelper changeProblemTypeHelper = new ChangeProblemTypeHelper(this.codeMarker, serviceContainer.ApplicationService, serviceContainer.SettingsService, serviceContainer.ErrorService, serviceContainer.AutomaticSettingsSyncService);
			changeProblemTypeHelper.ShowChangeTypeDialog();
		}
	}
}
