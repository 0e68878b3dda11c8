using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Telerik.JustCode.UserInterface.Controls.ItemsFilter
{
    /// <summary>
    /// The filter bar of a result list: the filters to choose from and the text box of the filter text.
    /// </summary>
    public class ItemsFilterView : UserControl
    {
        public ItemsFilterView()
        {
            var filters = new ComboBox { DisplayMemberPath = "Name", MinWidth = 90 };
            filters.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("Items"));
            filters.SetBinding(Selector.SelectedItemProperty, new Binding("SelectedItem") { Mode = BindingMode.TwoWay });
            var text = new TextBox();
            text.SetBinding(TextBox.TextProperty, new Binding("FilterText") { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            var panel = new DockPanel();
            DockPanel.SetDock(filters, Dock.Left);
            panel.Children.Add(filters);
            panel.Children.Add(text);
            this.Content = panel;
        }

        public object ViewModel
        {
            get { return this.DataContext; }
            set { this.DataContext = value; }
        }
    }
}
