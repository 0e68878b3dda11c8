using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;

namespace Telerik.JustCode.UserInterface
{
    /// <summary>
    /// The tool window the package registers for the referenced assemblies and their types. The IDE creates it on demand; its
    /// content view is set by the part that shows it.
    /// </summary>
    [Guid("5e4fbd59-369b-4d8b-a553-23349fd8fee3")]
    public class AssemblyBrowserToolWindow : ToolWindowPane
    {
        public AssemblyBrowserToolWindow()
            : base(null)
        {
            this.Caption = "Assembly Browser";
        }
    }
}
