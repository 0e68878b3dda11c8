/*
 * Code-behind for the Find Results view. Model is the DataContext read as a
 * FindResultsToolWindowViewModel, and a navigate event from the results list is passed to the
 * selected tab's Goto.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.JustCode.ModuleUserInterfaceComponentsHelpers.FindResultsHelpers;
using Telerik.Windows.Controls;

namespace Telerik.JustCode.CodeNavigation
{
    /// <summary>
    /// Interaction logic for FindResultsToolWindowView.xaml
    /// </summary>
    public partial class FindResultsToolWindowView : UserControl
    {
        public FindResultsToolWindowView()
        {
            new RadComboBox();
            InitializeComponent();
        }

        public FindResultsToolWindowViewModel Model
        {
            // Returns null when DataContext is not set or holds another type.
            get { return DataContext as FindResultsToolWindowViewModel; }
            set { DataContext = value; }
        }

        public void FocusItemsContainer()
        {
        }

        private void FindResultsView_NavigateToNode(object sender, NavigateEventArgs e)
        {
            // Uses whichever tab is selected when the event fires, passing on the entity and the
            // keep-focus flag.
            Model.SelectedTab.Goto(e.SourceEntity, e.KeepFocus);
        }
    }
}
