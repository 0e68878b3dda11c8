/*
 * Lists every problem that shares the current code marker's group by asking the task list service
 * to filter on the marker's group ID. The marker is supplied through UpdateCodeMarker before
 * CanExecute is consulted.
 */
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Services;
using Telerik.JustCode.Services.BusinessIntelligence;

namespace Telerik.JustCode.QuickFixesUI
{
	public sealed class FindProblemsFromSameGroupCommand : JustCodeCommand, IProblemDependantCommand
	{
		public static readonly string CommandIdentifier = "FindProblemsFromSameGroup";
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
				return FindProblemsFromSameGroupCommand.CommandIdentifier;
			}
		}

		public override string Text
		{
			get
			{
				return "Find all such problems";
			}
		}

		public void UpdateCodeMarker(CodeMarker codeMarker)
		{
			this.codeMarker = codeMarker;
		}

		public override bool CanExecute(IJustCodeServiceContainer serviceContainer)
		{
			// OnExecute uses both the marker and the task list service without checks, so both
			// must be present here.
			return this.codeMarker != null && serviceContainer.GetService<ITaskListService>() != null;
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
			ITaskListService service = serviceContainer.GetService<ITaskListService>();
			// The filter pairs a fixed key with the marker's group ID, so the list shows only
			// markers from that group.
			service.ShowFilteredList("problemGroup", this.codeMarker.GroupID);
		}
	}
}
