/*
 * Sends the current problem marker to the QuickFixesUI service's ReportGoodCodeRed. Like the
 * ignore command, it picks its caption in CanExecute from whether the code marker service shows
 * the marker as an error. It is enabled only when the service agrees to show it for that marker.
 */
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Services;
using Telerik.JustCode.Services.BusinessIntelligence;

namespace Telerik.JustCode.QuickFixesUI
{
	public class ReportGoodCodeRedCommand : JustCodeCommand, IProblemDependantCommand
	{
		public static readonly string CommandIdentifier = "ReportGoodCodeRedIssueCommand";
		private CodeMarker codeMarker;
		private string text;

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
				return ReportGoodCodeRedCommand.CommandIdentifier;
			}
		}

		public override string Text
		{
			get
			{
				return this.text;
			}
		}

		public void UpdateCodeMarker(CodeMarker codeMarker)
		{
			this.codeMarker = codeMarker;
		}

		public override bool CanExecute(IJustCodeServiceContainer serviceContainer)
		{
			this.UpdateText(serviceContainer.GetService<ICodeMarkerService>());
			QuickFixesUI service = serviceContainer.GetService<QuickFixesUI>();
			// The marker is passed to the service, which decides whether the command is offered.
			// The marker is still null if no slot has pushed one.
			return service != null && service.QueryShowReportGoodCodeRedCommand(this.codeMarker);
		}

		private void UpdateText(ICodeMarkerService codeMarkerService)
		{
			// The red wording is the default when the service or the marker is missing; the yellow
			// wording is used only for a marker that is not shown as an error.
			if (codeMarkerService == null || this.codeMarker == null || codeMarkerService.ShowAsError(this.codeMarker))
			{
				this.text = "Report Good Code Red";
				return;
			}
			this.text = "Report Good Code Yellow";
		}

		protected override void TrackFeature(AnalyticsTracker analyticsTracker, UiOrigin uiOrigin)
		{
			if (analyticsTracker == null || this.codeMarker == null || this.codeMarker.GroupID == null)
			{
				return;
			}
			analyticsTracker.TrackFeature(this.Identifier, this.codeMarker.GroupID);
		}

		protected override void OnExecute(IJustCodeServiceContainer serviceContainer)
		{
			QuickFixesUI service = serviceContainer.GetService<QuickFixesUI>();
			if (service != null)
			{
				service.ReportGoodCodeRed(this.codeMarker);
			}
		}
	}
}
