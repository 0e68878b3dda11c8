using System.Windows;
using System.Windows.Media;
using Telerik.Windows.Controls;

namespace Telerik.JustCode.UserInterface.Controls
{
    /// <summary>
    /// Finds the tree view item that holds an element of its content.
    /// </summary>
    public static class TreeViewHelper
    {
        /// <summary>
        /// The nearest tree view item above the element (or the element itself), or null.
        /// </summary>
        public static RadTreeViewItem GetRadTreeViewItemFromChild(DependencyObject child)
        {
            while (child != null && !(child is RadTreeViewItem))
            {
                child = child is Visual ? VisualTreeHelper.GetParent(child) : LogicalTreeHelper.GetParent(child);
            }

            return (RadTreeViewItem)child;
        }
    }
}
