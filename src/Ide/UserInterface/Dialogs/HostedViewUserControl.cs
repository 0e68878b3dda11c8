using System.Windows;
using System.Windows.Controls;
using Telerik.JustCode.Services;

namespace Telerik.JustCode.UserInterface.Dialogs
{
    /// <summary>
    /// A user control shown in a host window.
    /// </summary>
    public class HostedViewUserControl : UserControl, IHostedView
    {
        public IWindow Window { get; set; }

        public virtual System.Drawing.Size DefaultSize
        {
            get { return new System.Drawing.Size((int)this.Width, (int)this.Height); }
        }

        public virtual UIElement FocusedElement
        {
            get { return null; }
        }
    }
}
