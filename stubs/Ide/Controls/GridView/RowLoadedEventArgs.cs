/*
 * Stand-in for the row-loaded event arguments of the maker's WPF control suite, which is not available here.
 */
using System;

namespace Telerik.Windows.Controls.GridView
{
    public class RowLoadedEventArgs : EventArgs
    {
        public RowLoadedEventArgs(GridViewRow row)
        {
            this.Row = row;
        }

        public GridViewRow Row { get; private set; }
    }
}
