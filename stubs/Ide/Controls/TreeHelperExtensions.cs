/*
 * Stand-in for the visual tree helpers of the maker's WPF control suite, which is not available here:
 * the descendants and the nearest ancestor of a type.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Telerik.Windows.Controls
{
    public static class TreeHelperExtensions
    {
        public static IEnumerable<T> ChildrenOfType<T>(this DependencyObject element) where T : DependencyObject
        {
            int count = VisualTreeHelper.GetChildrenCount(element);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(element, i);
                if (child is T)
                {
                    yield return (T)child;
                }

                foreach (T descendant in child.ChildrenOfType<T>())
                {
                    yield return descendant;
                }
            }
        }

        public static T ParentOfType<T>(this DependencyObject element) where T : DependencyObject
        {
            for (DependencyObject parent = element == null ? null : VisualTreeHelper.GetParent(element); parent != null; parent = VisualTreeHelper.GetParent(parent))
            {
                if (parent is T)
                {
                    return (T)parent;
                }
            }

            return null;
        }
    }
}
