using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;

namespace Telerik.JustCode.UserInterface
{
    /// <summary>
    /// The tool window the package registers for the unit tests found in the solution and their results. The IDE creates it on demand; its
    /// content view is set by the part that shows it.
    /// </summary>
    [Guid("e810edab-1d51-48de-8ebf-f5fa17df1543")]
    public class TestRunnerToolWindow : ToolWindowPane
    {
        public TestRunnerToolWindow()
            : base(null)
        {
            this.Caption = "Test Runner";
        }
    }
}
