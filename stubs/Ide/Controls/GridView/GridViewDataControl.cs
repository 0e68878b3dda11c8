/*
 * Stand-in for the data control that the grid view of the maker's WPF control suite derives from, which is
 * not available here: a data grid that lists its selected items and runs the commands its keyboard command
 * provider gives for a pressed key before the grid's own handling of the key.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;

namespace Telerik.Windows.Controls.GridView
{
    public class GridViewDataControl : DataGrid
    {
        public new IList<object> SelectedItems
        {
            get { return base.SelectedItems.Cast<object>().ToList(); }
        }

        public DefaultKeyboardCommandProvider KeyboardCommandProvider { get; set; }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (this.KeyboardCommandProvider != null)
            {
                foreach (ICommand command in this.KeyboardCommandProvider.ProvideCommandsForKey(e.Key))
                {
                    if (command.CanExecute(null))
                    {
                        command.Execute(null);
                    }
                }
            }

            base.OnKeyDown(e);
        }
    }
}
