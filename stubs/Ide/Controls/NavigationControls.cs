/*
 * Stand-in for the tree view of the maker's WPF control suite, which is not available here: it
 * derives from the plain WPF tree view, and its items from the plain tree view items.
 */
using System.Windows;
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class RadTreeView : TreeView
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new RadTreeViewItem();
        }
    }

    public class RadTreeViewItem : TreeViewItem
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new RadTreeViewItem();
        }
    }
}
