using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;

namespace Telerik.JustCode.UserInterface
{
    /// <summary>
    /// The tool window the package registers for the feedback form. The IDE creates it on demand; its
    /// content view is set by the part that shows it.
    /// </summary>
    [Guid("5b787334-1d9d-4f71-9944-dcb71262df2c")]
    public class SendFeedbackToolWindow : ToolWindowPane
    {
        public SendFeedbackToolWindow()
            : base(null)
        {
            this.Caption = "Send Feedback";
        }
    }
}
