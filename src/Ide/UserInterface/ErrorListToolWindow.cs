using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;

namespace Telerik.JustCode.UserInterface
{
    /// <summary>
    /// The tool window the package registers for the errors and warnings the analysis found in the solution. The IDE creates it on demand; its
    /// content view is set by the part that shows it.
    /// </summary>
    [Guid("38e29910-dc9a-4714-a425-f835b56e2442")]
    public class ErrorListToolWindow : ToolWindowPane
    {
        public ErrorListToolWindow()
            : base(null)
        {
            this.Caption = "Error List";
        }
    }
}
