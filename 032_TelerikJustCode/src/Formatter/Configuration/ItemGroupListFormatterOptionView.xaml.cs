/*
 * Code-behind for the item-group list view; its only logic forwards a context-menu click to the
 * view model.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Markup;
using Telerik.Windows;


namespace Telerik.JustCode.Formatter.Configuration
{
    /// <summary>
    /// Interaction logic for ItemGroupListFormatterOptionView.xaml
    /// </summary>
    public partial class ItemGroupListFormatterOptionView : System.Windows.Controls.UserControl
    {
        public ItemGroupListFormatterOptionView()
        {
            InitializeComponent();
        }

        private void OnMenuItemClicked(object sender, RadRoutedEventArgs e)
        {
            // The clicked menu item's data context is one of the view model's ContextItems
            // strings, and its text is passed to ContextItemSelected to pick the action.
            var menuSource = e.Source as Telerik.Windows.Controls.RadMenuItem;
            ItemGroupListFormatterOptionViewModel itemGroupListFormatterOption
                = this.DataContext as ItemGroupListFormatterOptionViewModel;
            itemGroupListFormatterOption.ContextItemSelected.Execute(menuSource.DataContext.ToString());
        }

    }
}
