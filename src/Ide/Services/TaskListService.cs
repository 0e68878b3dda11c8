using System.ComponentModel.Composition;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Telerik.JustCode.UserInterface;
using Telerik.JustCode.UserInterface.Errors;
using Telerik.JustCode.UserInterface.Goto;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// The product's error list tool window, a part of the open solution. Each time it is shown, its
    /// view lists the solution's problems as they are then, filtered by the filter it is shown with.
    /// </summary>
    [Export(typeof(ITaskListService))]
    [PartMetadata("JustCodeCreationTimeMetadata", JustCodeCreationTime.AfterUserSettings)]
    public class TaskListService : ITaskListService
    {
        private readonly Package package;
        private readonly IUnderliningsManager underliningsManager;
        private readonly ICodeMarkerService codeMarkerService;
        private readonly IGotoManager gotoManager;

        [ImportingConstructor]
        public TaskListService(Package package, IUnderliningsManager underliningsManager, ICodeMarkerService codeMarkerService, IGotoManager gotoManager)
        {
            this.package = package;
            this.underliningsManager = underliningsManager;
            this.codeMarkerService = codeMarkerService;
            this.gotoManager = gotoManager;
        }

        public string FilterName { get; private set; }

        public string FilterValue { get; private set; }

        public void ShowFilteredList(string filterName, string filterValue)
        {
            this.FilterName = filterName;
            this.FilterValue = filterValue;
            ToolWindowPane window = this.package.FindToolWindow(typeof(ErrorListToolWindow), 0, true);
            window.Content = new ErrorListView(new ErrorListViewModel(this.underliningsManager, this.codeMarkerService, this.gotoManager, this.FilterName, this.FilterValue));
            ((IVsWindowFrame)window.Frame).Show();
        }
    }
}
