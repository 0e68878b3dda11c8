/*
 * Code-behind for the settings page that shows the option tree and also serves as the page's
 * control. Clicks on an option's rectangle reach the bound option view model: one handler changes
 * the value and selects the option, and the other only changes the value. RequestBringIntoView is
 * marked handled so that a change of selection does not scroll the page.
 */
using System.Windows;
using Telerik.JustCode.UserInterface.Configuration.UI;

namespace Telerik.JustCode.Formatter.Configuration
{
    public partial class CodeStylesView : IConfigurationPage
    {
        public CodeStylesView()
        {
            InitializeComponent();
        }

        public void OnRequestBringIntoViewEventHandler(object sender, RequestBringIntoViewEventArgs e)
        {
            e.Handled = true; // Prevents scrollviewer from doing any sort of automatic scrolling when a new control is selected
        }

        public void OptionTextClickedHandler(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            CodeStyleOptionViewModel optionViewModel = GetOptionViewModel(sender);
            if (optionViewModel != null)
            {
                // The value is changed first, and then IsSelected is set so the page's
                // single-selection handler can mark this option as the current one.
                optionViewModel.ToggleValueISSelected();
                optionViewModel.IsSelected = true;
            }
        }

        public void OptionTextClickedNoSelectionHandler(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            CodeStyleOptionViewModel optionViewModel = GetOptionViewModel(sender);
            if (optionViewModel != null)
            {
                // Changes the value but leaves the selection as it is.
                optionViewModel.ToggleValue();
            }
        }

        /// <summary>
        /// Returns null unless the sender is a Rectangle whose DataContext is an option view model,
        /// so clicks on anything else are ignored.
        /// </summary>
        private CodeStyleOptionViewModel GetOptionViewModel(object sender)
        {
            var rectangle = sender as System.Windows.Shapes.Rectangle;
            if (rectangle == null)
            {
                return null;
            }
            var optionViewModel = rectangle.DataContext as CodeStyleOptionViewModel;
            return optionViewModel;
        }

        public CodeStylesViewModel ViewModel
        {
            // Null until the DataContext is set to a CodeStylesViewModel.
            get { return this.DataContext as CodeStylesViewModel; }
        }

        #region IConfigurationPage members

        public System.Windows.Controls.Control UIControl
        {
            get { return this; }
        }

        #endregion

        /// <summary>
        /// Handled for the same reason as OnRequestBringIntoViewEventHandler: it stops automatic
        /// scrolling.
        /// </summary>
        private void ItemsControlRequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            e.Handled = true;
        }
    }
}
