using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;

namespace Telerik.JustCode.UserInterface
{
    /// <summary>
    /// The tool window the package registers for the files the analysis compiled. The IDE creates it on demand; its
    /// content view is set by the part that shows it.
    /// </summary>
    [Guid("377c6ab7-ba9b-4c1c-b18c-e55afacb0db0")]
    public class CompilationListToolWindow : ToolWindowPane
    {
        public CompilationListToolWindow()
            : base(null)
        {
            this.Caption = "Compilation List";
        }
    }
}
