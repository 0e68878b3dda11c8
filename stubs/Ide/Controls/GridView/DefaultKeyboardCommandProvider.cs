/*
 * Stand-in for the default keyboard command provider of the grid view of the maker's WPF control suite,
 * which is not available here. It gives no commands of its own: the data grid handles its keys itself.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Telerik.Windows.Controls.GridView
{
    public class DefaultKeyboardCommandProvider
    {
        public DefaultKeyboardCommandProvider(GridViewDataControl grid)
        {
        }

        public virtual IEnumerable<ICommand> ProvideCommandsForKey(Key key)
        {
            return Enumerable.Empty<ICommand>();
        }
    }
}
