/*
 * Ignores a single problem marker through the QuickFixesUI service. The caption is computed in
 * CanExecute: the code marker service decides whether the marker set by UpdateCodeMarker shows as
 * an error or a warning, and the text follows. Text is therefore null until CanExecute first runs.
 */
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Services;
using Telerik.JustCode.Services.BusinessIntelligence;

namespace Telerik.JustCode.QuickFixesUI
{
	public sealed class IgnoreErrorOrWarningCommand : JustCodeCommand, IProblemDependantCommand
	{
		public static readonly string CommandIdentifier = "IgnoreError";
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
				return IgnoreErrorOrWarningCommand.CommandIdentifier;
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
			// The text is refreshed before the enabled check, so the caption follows the current
			// marker even when the command ends up disabled.
			this.UpdateText(serviceContainer.GetService<ICodeMarkerService>());
			return serviceContainer.GetService<QuickFixesUI>() != null && this.codeMarker != null;
		}

		private void UpdateText(ICodeMarkerService codeMarkerService)
		{
			// Falls back to the error wording when the service or the marker is missing. Only a
			// marker that the service does not show as an error gets the warning wording.
			if (codeMarkerService == null || this.codeMarker == null || codeMarkerService.ShowAsError(this.codeMarker))
			{
				this.text = "Ignore this error";
				return;
			}
			this.text = "Ignore this warning";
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
				service.IgnoreCodeMarker(this.codeMarker);
			}
		}
	}
}
