/*
 * Hosts the find-results tree and turns double-clicks and Enter presses on its items into
 * NavigateToNode events. Both input paths go through FindAndNavigateToNode. It climbs from the
 * event's original source to the enclosing RadTreeViewItem and reads its DataContext. A
 * SourceEntityNode yields its own entity, and a grouping row yields the entity of its
 * FindResultsGroupNodeViewModel. The keepFocus flag only travels in the event args for subscribers
 * to honor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Telerik.JustCode.ComponentModel;
using Telerik.JustCode.ComponentModel.Collections;
using Telerik.JustCode.UserInterface.Controls;
using Telerik.Windows.Controls;

namespace Telerik.JustCode.ModuleUserInterfaceComponentsHelpers.FindResultsHelpers
{
    /// <summary>
    /// Interaction logic for FindResultsView.xaml
    /// </summary>
    public partial class FindResultsView : UserControl
    {
        public FindResultsView()
        {

            this.InitializeComponent();
        }
        /// <summary>
        /// Marking Down handled here stops the press from bubbling on to this control's ancestors.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if(e.Key == Key.Down)
            {
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }

        public void FocusItemsContainer()
        {
            this.ItemsContainer.Focus();
        }

        public event EventHandler<NavigateEventArgs> NavigateToNode;

        private void TreeView_PreviewMouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A double-click always navigates with keepFocus false.
            FindAndNavigateToNode(e, false);
        }

        private void FindAndNavigateToNode(InputEventArgs e, bool keepFocus)
        {
            var treeViewItem = GetTreeViewItemFromFrameworkContentElement(e.OriginalSource);

            if (treeViewItem != null)
            {
                var currentElement = treeViewItem.DataContext as SourceEntityNode;
                if (currentElement != null)
                {
                    OnNavigateToNode(new NavigateEventArgs(currentElement.SourceEntity, keepFocus));
                    // Handled is set only when an event was raised, so clicks on other rows keep
                    // their normal tree behavior.
                    e.Handled = true;
                }
                else
                {
                    var group = treeViewItem.DataContext as CollectionViewGroup;
                    if (group != null)
                    {
                        var filterGroup = group.Name as FindResultsGroupNodeViewModel;
                        if (filterGroup != null)
                        {
                            OnNavigateToNode(new NavigateEventArgs(filterGroup.SourceEntity, keepFocus));
                            e.Handled = true;
                        }
                    }
                }
            }
        }
        private void TreeView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
                return;

            bool keepFocus = true;
            // The comparison is exact: plain Enter keeps focus (true), Ctrl+Enter gives false, and
            // Ctrl+Shift+Enter keeps focus.
            if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                keepFocus = false;
            }

            // Enter is consumed before the lookup, so it is swallowed even when no navigable item
            // is found.
            e.Handled = true;
            FindAndNavigateToNode(e, keepFocus);
        }

        private RadTreeViewItem GetTreeViewItemFromFrameworkContentElement (object originalSource)
        {
            var frameworkContentElement = originalSource as FrameworkContentElement;
         
            // Content elements such as text runs are not visual-tree nodes, so their logical
            // Parent becomes the starting point for the search.
            var sender = frameworkContentElement == null ? originalSource as DependencyObject : frameworkContentElement.Parent;

            return TreeViewHelper.GetRadTreeViewItemFromChild(sender);
        }

        private void OnNavigateToNode(NavigateEventArgs args)
        {
            if (NavigateToNode != null)
            {
                NavigateToNode(this, args);
            }
        }

        private void ItemsContainer_Loaded(object sender, RoutedEventArgs e)
        {
            var treeView = sender as RadTreeView;
            if (treeView != null)
            {
                // Focusing the tree on load lets keyboard navigation work at once.
                treeView.Focus();
            }
        }
    }
}
