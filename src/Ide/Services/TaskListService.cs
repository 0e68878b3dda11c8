using System.ComponentModel.Composition;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Telerik.JustCode.UserInterface;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// The product's error list tool window. The filter it was last shown with stays for its view.
    /// </summary>
    [Export(typeof(ITaskListService))]
    public class TaskListService : ITaskListService
    {
        readonly Package package;

        [ImportingConstructor]
        public TaskListService(Package package)
        {
            this.package = package;
        }

        public string FilterName { get; private set; }

        public string FilterValue { get; private set; }

        public void ShowFilteredList(string filterName, string filterValue)
        {
            this.FilterName = filterName;
            this.FilterValue = filterValue;
            ToolWindowPane window = this.package.FindToolWindow(typeof(ErrorListToolWindow), 0, true);
            ((IVsWindowFrame)window.Frame).Show();
        }
    }
}
