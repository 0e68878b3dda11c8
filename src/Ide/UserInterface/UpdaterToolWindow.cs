using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;

namespace Telerik.JustCode.UserInterface
{
    /// <summary>
    /// The tool window the package registers for the available updates. The IDE creates it on demand; its
    /// content view is set by the part that shows it.
    /// </summary>
    [Guid("bd354268-0186-43d5-9fe1-7a60599463dd")]
    public class UpdaterToolWindow : ToolWindowPane
    {
        public UpdaterToolWindow()
            : base(null)
        {
            this.Caption = "Updater";
        }
    }
}
