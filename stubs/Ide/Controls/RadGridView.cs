/*
 * Stand-in for the grid view of the maker's WPF control suite, which is not available here: a data grid
 * (its data control) whose rows are GridViewRows, raises RowLoaded when a row has loaded, and shows the
 * hierarchy child template as the details of an expanded row.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// ShowGroupPanel, CanUserFreezeColumns and ChildTableDefinitions are only stored and change
    /// nothing in this stub, while in the suite's grid they show the grouping panel, let users
    /// freeze columns and define the child tables of a hierarchy.
    /// </summary>
    public class RadGridView : GridViewDataControl
    {
        public static readonly DependencyProperty HierarchyChildTemplateProperty = DependencyProperty.Register(
            "HierarchyChildTemplate", typeof(DataTemplate), typeof(RadGridView), new PropertyMetadata(null, (d, e) => ((DataGrid)d).RowDetailsTemplate = (DataTemplate)e.NewValue));

        private readonly Collection<GridViewTableDefinition> childTableDefinitions = new Collection<GridViewTableDefinition>();

        public RadGridView()
        {
            this.RowDetailsVisibilityMode = DataGridRowDetailsVisibilityMode.Collapsed;
        }

        public event System.EventHandler<RowLoadedEventArgs> RowLoaded;

        public bool ShowGroupPanel { get; set; }

        public Visibility RowIndicatorVisibility
        {
            get { return this.HeadersVisibility == DataGridHeadersVisibility.All ? Visibility.Visible : Visibility.Collapsed; }
            set { this.HeadersVisibility = value == Visibility.Visible ? DataGridHeadersVisibility.All : DataGridHeadersVisibility.Column; }
        }

        public bool CanUserFreezeColumns { get; set; }

        public Collection<GridViewTableDefinition> ChildTableDefinitions
        {
            get { return this.childTableDefinitions; }
        }

        public DataTemplate HierarchyChildTemplate
        {
            get { return (DataTemplate)this.GetValue(HierarchyChildTemplateProperty); }
            set { this.SetValue(HierarchyChildTemplateProperty, value); }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new GridViewRow();
        }

        protected override void OnLoadingRow(DataGridRowEventArgs e)
        {
            base.OnLoadingRow(e);
            var row = e.Row as GridViewRow;
            if (row != null && !row.LoadHandled)
            {
                row.LoadHandled = true;
                row.Loaded += (sender, args) =>
                {
                    if (this.RowLoaded != null)
                    {
                        this.RowLoaded(this, new RowLoadedEventArgs(row));
                    }
                };
            }
        }
    }
}
