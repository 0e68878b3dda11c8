/*
 * Conflict page that returns a ConflictResolution to its host. Its DataContext holds the conflict
 * view model, which that view model's constructor assigns. DefaultSize truncates the page's
 * explicitly set Width and Height to whole numbers.
 */
using Telerik.JustCode.Common;
using System.Windows.Controls;
using Telerik.JustCode.Services;
using Telerik.JustCode.UserInterface.Dialogs;
using System.Windows;
using System.Windows.Navigation;

namespace Telerik.JustCode.CloudSync.UI
{
    public partial class SyncConflictsResolutionView : PageFunction<ConflictResolution>, ISyncConflictsResolutionView, IHostedView
    {
        public SyncConflictsResolutionView()
        {
            InitializeComponent();
        }

        public IWindow Window { get; set; }

        public System.Drawing.Size DefaultSize
        {
            get { return new System.Drawing.Size((int)this.Width, (int)this.Height); }
        }

        public UIElement FocusedElement
        {
            get { return null; }
        }

        public SyncConflictsResolutionViewModel ViewModel
        {
            get { return (SyncConflictsResolutionViewModel)this.DataContext; }
            set { this.DataContext = value; }
        }


    }
}
