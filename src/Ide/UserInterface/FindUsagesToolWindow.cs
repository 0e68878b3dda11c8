using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;

namespace Telerik.JustCode.UserInterface
{
    /// <summary>
    /// The tool window the package registers for the usages a search found. The IDE creates it on demand; its
    /// content view is set by the part that shows it.
    /// </summary>
    [Guid("0d0e0cde-80b6-43b3-9a38-7443e9a711be")]
    public class FindUsagesToolWindow : ToolWindowPane
    {
        public FindUsagesToolWindow()
            : base(null)
        {
            this.Caption = "Find Usages";
        }
    }
}
