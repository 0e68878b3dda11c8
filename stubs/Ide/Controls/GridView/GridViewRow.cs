/*
 * Stand-in for the grid view row of the maker's WPF control suite, which is not available here: a data
 * grid row that can be expandable, shows its details while expanded, and lists its cells.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Telerik.Windows.Controls.GridView
{
    public class GridViewRow : DataGridRow
    {
        private bool isExpandable = true;

        internal bool LoadHandled { get; set; }

        public RadGridView GridViewDataControl
        {
            get { return this.ParentOfType<RadGridView>(); }
        }

        public bool IsExpandable
        {
            get { return this.isExpandable; }
            set { this.isExpandable = value; }
        }

        public bool IsExpanded
        {
            get { return this.DetailsVisibility == Visibility.Visible; }
            set { this.DetailsVisibility = value && this.isExpandable ? Visibility.Visible : Visibility.Collapsed; }
        }

        public IEnumerable<DataGridCell> Cells
        {
            get { return this.ChildrenOfType<DataGridCell>(); }
        }
    }
}
