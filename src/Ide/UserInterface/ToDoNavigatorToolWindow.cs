using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;

namespace Telerik.JustCode.UserInterface
{
    /// <summary>
    /// The tool window the package registers for the to-do items found in the solution. The IDE creates it on demand; its
    /// content view is set by the part that shows it.
    /// </summary>
    [Guid("3a50ab06-9d37-4cda-be9f-3326126ee23d")]
    public class ToDoNavigatorToolWindow : ToolWindowPane
    {
        public ToDoNavigatorToolWindow()
            : base(null)
        {
            this.Caption = "To-Do Navigator";
        }
    }
}
