using System.Windows.Controls;
using System.Windows.Input;
using Telerik.JustCode.CommonLanguageModel.Data;

namespace Telerik.JustCode.UserInterface.Errors
{
    /// <summary>
    /// The view of the product's error list tool window over its view model.
    /// </summary>
    public partial class ErrorListView : UserControl
    {
        private readonly ErrorListViewModel viewModel;

        public ErrorListView(ErrorListViewModel viewModel)
        {
            this.InitializeComponent();
            this.viewModel = viewModel;
            this.DataContext = viewModel;
        }

        private void Problem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.viewModel.GoTo((CodeMarker)((ListViewItem)sender).Content);
        }
    }
}
