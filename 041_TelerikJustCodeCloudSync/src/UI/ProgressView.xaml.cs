/*
 * Progress page whose DataContext holds the progress view model, which its constructor assigns
 * here through IProgressView.
 */
using Telerik.JustCode.Common;
using System.Windows.Controls;

namespace Telerik.JustCode.CloudSync.UI
{
    public partial class ProgressView : Page, IProgressView
    {
        public ProgressView()
        {
            InitializeComponent();
        }

        public ProgressViewModel ViewModel
        {
            get { return (ProgressViewModel)this.DataContext; }
            set { this.DataContext = value; }
        }
    }
}
