/*
 * Chooses the tree item style for find results. A CollectionViewGroup item, which is a grouping
 * header, gets "RadTreeViewItemGroupStyle", and every other item gets "RadTreeViewItemStyle".
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Telerik.JustCode.ModuleUserInterfaceComponentsHelpers.FindResultsHelpers
{
    /// <summary>
    /// RadTreeView Style Selector for Find Results
    /// </summary>
    public class RadTreeViewItemStyleSelector : StyleSelector
    {
        /// <summary>
        /// When overridden in a derived class, returns a <see cref="T:System.Windows.Style"/> based on custom logic.
        /// </summary>
        /// <param name="item">The content.</param>
        /// <param name="container">The element to which the style will be applied.</param>
        /// <returns>
        /// Returns an application-specific style to apply; otherwise, null.
        /// </returns>
        public override Style SelectStyle(object item, DependencyObject container)
        {
            var resourceName = "RadTreeViewItemStyle";
            if (item is CollectionViewGroup)
            {
                resourceName = "RadTreeViewItemGroupStyle";
            }

            // The container must be a FrameworkElement, and FindResource searches upward from it
            // through its resource scopes. A missing key throws rather than returning null.
            return (Style)((FrameworkElement)container).FindResource(resourceName);
        }
    }
}
