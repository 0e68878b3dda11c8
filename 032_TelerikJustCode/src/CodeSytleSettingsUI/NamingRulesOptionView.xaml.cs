/*
 * Code-behind for a two-level naming conventions grid. Top-level rows are
 * NamingRulesCodeStyleOptionViewModel items and nested rows are NamingPolicyViewModel items. Each
 * context menu's Opening handler records the row that was right-clicked in currentRow, and the
 * menu item Click handlers that follow act on that row. For that reason Opening must run before
 * any item handler. Expandability is not bound, so it is kept in step by hand: a top-level row may
 * expand only when its option is enabled and has secondary rules, and disabling a row greys out
 * every cell except Rule.
 */
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using System.Windows;
using Telerik.Windows;


namespace Telerik.JustCode.CodeSytleSettingsUI
{
    /// <summary>
    /// Interaction logic for NamingRulesOptionView.xaml
    /// </summary>
    public partial class NamingRulesOptionView : UserControl
    {

        public NamingRulesOptionView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Shared by the main menu and the nested menus, so it holds whichever row, top-level or
        /// nested, was right-clicked last. It is null when the last click hit no row.
        /// </summary>
        Telerik.Windows.Controls.GridView.GridViewRow currentRow;


        public void CollapseAllClick(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            if (this.currentRow != null)
            {
                // Visits every GridViewRow found among the visual descendants of the grid that
                // owns the clicked row. Only rows that are both expandable and open are collapsed.
                foreach (GridViewRow item in currentRow.GridViewDataControl.ChildrenOfType<GridViewRow>())
                {
                    if (item.IsExpandable && item.IsExpanded)
                    {
                        item.IsExpanded = false;
                    }
                }
            }
        }

         public void CollapseRowClick(object sender, Telerik.Windows.RadRoutedEventArgs e)
         {
              // Rows that are disabled or have no secondary rules are never expandable, so they
              // are left alone.
              if (this.currentRow != null && this.currentRow.IsExpandable)
              {
                  this.currentRow.IsExpanded = false;
              }
         }

        public void ExpandCurrentRowClick(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            if (this.currentRow != null && this.currentRow.IsExpandable)
            {
                this.currentRow.IsExpanded = true;
            }
        }
   
        /// <summary>
        /// Add a secondary rule from the main grid context menu
        /// </summary>
        public void AddSecondaryRuleFromParentGridClick(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            if (this.currentRow != null)
            {
                // A top-level row's DataContext is the option view model. Any other type casts to
                // null, and the add then does nothing.
                var viewModel = currentRow.DataContext as NamingRulesCodeStyleOptionViewModel;
                AddSecondaryNamingPolicyClick(viewModel, currentRow);
            }
        }
    
        private void MainGridRadContextMenuOpening(object sender, Telerik.Windows.RadRoutedEventArgs e)
         {
             var contextMenu = sender as RadContextMenu;
             // GetClickedElement returns the row under the pointer, or null for clicks on headers
             // or empty space. In that case the menu is kept from opening, and currentRow stays
             // null for the item handlers.
             this.currentRow = contextMenu.GetClickedElement<GridViewRow>();
             if (this.currentRow == null)
             {
                 e.Handled = true;
             }  
         }

        private void SecondaryGridRadContextMenuOpening(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            var contextMenu = sender as RadContextMenu;
            this.currentRow = contextMenu.GetClickedElement<GridViewRow>();
            if (this.currentRow == null)
            {
                e.Handled = true;
                return;
            }

            //if the context menu is not called for a row from the naming policies grid we don't want to open it (this happens for the secondary rules grid, not the main one)
            if (this.currentRow.DataContext != null && !(this.currentRow.DataContext is NamingPolicyViewModel))
            {
                e.Handled = true;
            }
        }

        public void AddSecondaryRuleFromChildGridClick(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            if (this.currentRow != null)
            {
                // Walks up the visual tree from the nested row to the top-level row that hosts the
                // child grid. That row's option view model owns the secondary list.
                var parentRow = this.currentRow.ParentOfType<GridViewRow>();
                if (parentRow != null)
                {
                    var viewModel = parentRow.DataContext as NamingRulesCodeStyleOptionViewModel;
                    AddSecondaryNamingPolicyClick(viewModel, parentRow);
                }
            }
        }

        public void RemoveSecondaryRuleFromChildGridClick(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            if (this.currentRow != null)
            {
                var parentRow = this.currentRow.ParentOfType<GridViewRow>();
                if (parentRow != null)
                {
                    // Needs both rows: the nested row supplies the policy to remove, and the
                    // parent row supplies the option that owns it.
                    RemoveSecondaryRule(parentRow, this.currentRow);
                }
            }
        }

        private void RemoveSecondaryRule(GridViewRow parentRow, GridViewRow currentRow)
        {
            // The nested row's Item is the NamingPolicyViewModel to remove. The removal goes
            // through the option view model, so both the bound collection and the stored policy
            // list change.
            var viewModel = parentRow.DataContext as NamingRulesCodeStyleOptionViewModel;
            if (viewModel != null)
            {
                viewModel.RemoveSecondaryNamingPolicy(currentRow.Item as NamingPolicyViewModel);
                // if secondary rules are removed, hide the expand arrow so user can't open it again
                if (!viewModel.HasSecondaryRules)
                {
                    parentRow.IsExpandable = false;
                    // IsExpanded is cleared as well, so a row that was open while its last rule
                    // was removed closes instead of showing an empty child grid.
                    parentRow.IsExpanded = false;
                }
            }
        }
        private void AddSecondaryNamingPolicyClick(NamingRulesCodeStyleOptionViewModel viewModel, GridViewRow currentRow)
        {
            // Disabled options never get secondary rules. This keeps to the rule that only enabled
            // rows can expand.
            if (viewModel != null && viewModel.IsEnabled)
            {
                viewModel.AddSecondaryNamingPolicy();
                //ensure current row is now expendable
                if (!currentRow.IsExpandable)
                {
                    currentRow.IsExpandable = true;
                }
                // Expanding at once shows the new PascalCase row to the user.
                currentRow.IsExpanded = true;
            }
        }

        public void CollapseParentRowClick(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            if (this.currentRow != null)
            {
                var parentRow = this.currentRow.ParentOfType<GridViewRow>();
                if (parentRow != null)
                {
                    parentRow.IsExpanded = false;
                }
            }
        }

        public void CollapseAllFromChildGridClick(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            if (this.currentRow != null)
            {
                var parentRow = this.currentRow.ParentOfType<GridViewRow>();
                if (parentRow != null)
                {
                    // Works like CollapseAllClick, but starts from the top-level grid found above
                    // the nested row.
                    foreach (GridViewRow item in parentRow.GridViewDataControl.ChildrenOfType<GridViewRow>())
                    {
                        if (item.IsExpandable && item.IsExpanded)
                        {
                            item.IsExpanded = false;
                        }
                    }
                }
            }
        }

        private void RadGridViewRowLoaded(object sender, RowLoadedEventArgs e)
        {
            // Runs each time a row container loads, so expandability and disabled cells are set
            // again from the view model every time. For example, an enabled option with two
            // secondary rules becomes expandable, while a disabled option with two secondary rules
            // does not.
            var currentRow = e.Row as GridViewRow;
            if (currentRow != null)
            {
                var viewModel = currentRow.DataContext as NamingRulesCodeStyleOptionViewModel;
                if (viewModel != null)
                {
                    currentRow.IsExpandable = viewModel.HasSecondaryRules && viewModel.IsEnabled;
                    
                    //disable cells if needed
                    if (!viewModel.IsEnabled)
                    {
                        this.DisableCells(currentRow);
                    }
                }
            }
        }

        private void AddRuleButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // The Add button sits in a cell of a top-level row, so the nearest GridViewRow
            // ancestor is that row.
            var parentRow = (sender as RadButton).ParentOfType<GridViewRow>();
            var viewModel = parentRow.DataContext as NamingRulesCodeStyleOptionViewModel;
            AddSecondaryNamingPolicyClick(viewModel, parentRow);
        }

        private void RemoveRuleButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            //take row's (e.g inner row below the parent in the nested gris) parent
            var argsRow = (sender as RadButton).ParentOfType<GridViewRow>();                       
            // A second climb goes from the nested row to the top-level row that hosts the child
            // grid. It gives null when the button is not inside a nested grid.
            var parentRow = argsRow.ParentOfType<GridViewRow>();
            if (parentRow != null)
            {
                RemoveSecondaryRule(parentRow, argsRow);
            }
        }
        
        private void RulesComboBoxSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Requiring both an added and a removed item skips the first selection, made when the
            // combo binds its value and has no previous item. Only a real switch between two rules
            // reaches the enable and disable logic.
            if (e.AddedItems.Count > 0 && e.RemovedItems.Count > 0)
            {
                NamingRuleViewModel selectedValue = e.AddedItems[0] as Telerik.JustCode.CodeSytleSettingsUI.NamingRuleViewModel;
                NamingRuleViewModel prevValue = e.RemovedItems[0] as Telerik.JustCode.CodeSytleSettingsUI.NamingRuleViewModel;
                
                //check if "Disabled" has been selected
                if (selectedValue.Text == "Disabled")
                {
                    // Compares the display Text with the "Disabled" entry that LoadNamingRules
                    // appends, which uses the same string as its text and its identifier.
                    var parnetRow = (sender as RadComboBox).ParentOfType<GridViewRow>();

                    this.DisableCells(parnetRow);
                    var viewModel = parnetRow.DataContext as NamingRulesCodeStyleOptionViewModel;
                    // Set through the view model, so the change to the primary policy is recorded
                    // like any other edit.
                    viewModel.IsEnabled = false;
                }
                else if (prevValue.Text == "Disabled")
                {
                    //enable
                    var parentRow = (sender as RadComboBox).ParentOfType<GridViewRow>();

                    // Every cell is enabled again. The Rule cell was never disabled, so nothing
                    // changes there.
                    foreach (var item in parentRow.Cells)
                    { 
                        item.IsEnabled = true;
                    }

                    var viewModel = parentRow.DataContext as NamingRulesCodeStyleOptionViewModel;
                    viewModel.IsEnabled = true;
                    // Expandability comes back only when secondary rules exist, which matches
                    // RowLoaded. The row stays collapsed until the user opens it.
                    if (viewModel.HasSecondaryRules)
                    {
                        parentRow.IsExpandable = true;
                    }
                }
            }
        }

        private void DisableCells(GridViewRow currentRow)
        {
            foreach (var cell in currentRow.Cells)
            {
                // The Rule column is matched by its header text and stays enabled, so the user can
                // pick another rule to re-enable the row.
                if (!System.Object.Equals(cell.Column.Header, "Rule"))
                {
                    cell.IsEnabled = false;
                }
            }

            // The row is collapsed first so that no open child grid remains once the expand arrow
            // is removed.
            currentRow.IsExpanded = false;
            currentRow.IsExpandable = false;
        }

        private void RequestBringIntoViewOfNamingRulesOptionViewEventHandler(object sender, System.Windows.RequestBringIntoViewEventArgs e)
        {
            // Marking the request handled stops it from bubbling to containers outside this view,
            // so focusing a cell does not scroll the enclosing page.
            e.Handled = true;
        }
    }
}
