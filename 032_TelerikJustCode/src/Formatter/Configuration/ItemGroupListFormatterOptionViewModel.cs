/*
 * Extends the reordering list with a context menu for item groups. Whenever the selection changes,
 * ContextItems is rebuilt from the selected group's CanSplitByAccess, CanSplitByConstancy,
 * CanSplitByStatic and CanMerge flags, and the view sends the clicked entry's text to
 * ContextItemSelected. A split replaces the selected group with the groups it returns. A merge
 * replaces every group sharing its name with one new group. Both edit Items and Option at the same
 * indexes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.ComponentModel;
using Telerik.JustCode.Settings.Collections;
using Telerik.JustCode.UserInterface.Configuration;
using Telerik.Windows.Data;

namespace Telerik.JustCode.Formatter.Configuration
{
    public class ItemGroupListFormatterOptionViewModel : ReorderingFormatterOptionViewModel<ItemGroup>
    {
        #region Constants
        /// <summary>
        /// These strings are both the menu text shown to the user and the keys matched in
        /// OnContextItemSelected, so changing one changes both.
        /// </summary>
        const string Merge = "Merge";
        const string SplitByAccess = "Split by access";
        const string SplitByConst = "Split by constant";
        const string SplitByStatic = "Split by static";
        /// <summary>
        /// Shown only when no action applies; selecting it reaches the default case and does
        /// nothing.
        /// </summary>
        const string NoOptionAvailable = "No options available";
        #endregion

        #region Constructor
        public ItemGroupListFormatterOptionViewModel(CodeStyleOptionUIMetadata formatterOption, StringProjectionList<ItemGroup> option,Func<string, string> formatPreviewText,
        IConfigurationDialog configurationDialog)
            : base(formatterOption, option, formatPreviewText, configurationDialog)
        {
            this.ContextItems = new RadObservableCollection<string>();

            this.ContextItemSelected = new DelegateCommand<string>(OnContextItemSelected);
        }
        #endregion

        #region Properties
        public DelegateCommand<string> ContextItemSelected
        {
            get;
            private set;
        }
        #endregion

        #region Event Handlers
        private void OnContextItemSelected(string selectedContextItem)
        {
            switch (selectedContextItem)
            {
                case SplitByAccess:
                    {
                        var newItemGroups = SelectedItem.SplitByAccess();
                        ReplaceSelectedWithItemGrous(newItemGroups);
                        break;
                    }

                case SplitByConst:
                    {
                        var newItemGroups = SelectedItem.SplitByConstancy();
                        ReplaceSelectedWithItemGrous(newItemGroups);
                        break;
                    }

                case SplitByStatic:
                    {
                        var newItemGroups = SelectedItem.SplitByStatic();
                        ReplaceSelectedWithItemGrous(newItemGroups);
                        break;
                    }

                case Merge:
                    {
                        // Every group with the selected group's name, the selected one included,
                        // in list order.
                        var commonItems = Items.Where(x => x.Name == SelectedItem.Name).ToList();
                        var newItemGroup = ItemGroupFactory.FromString(SelectedItem.Name);
                        ReplaceItems(commonItems, newItemGroup);
                        break;
                    }

                default:
                    break;
            }
        }
        #endregion

        #region Private Methods
        private void ReplaceItems(List<ItemGroup> commonItems, ItemGroup newItemGroup)
        {
            // Collection notifications are held until the batch is complete, so the bound list
            // sees the whole replacement at once.
            Items.SuspendNotifications();

            int insertIndex = 1000;
            // Because commonItems keeps list order, the first index found is the smallest and each
            // later match lies after it, so the recorded insert position stays valid as items are
            // removed. Example: merging B in [A, B, C, B] removes index 1 to give [A, C, B], then
            // index 2 to give [A, C], and inserts the new B at 1, giving [A, B, C].
            foreach (var item in commonItems)
            {
                int index = this.Items.IndexOf(item);
                if (index < insertIndex)
                {
                    insertIndex = index;
                }

                this.Items.RemoveAt(index);
                this.Option.RemoveAt(index);
            }

            this.Items.Insert(insertIndex, newItemGroup);
            this.Option.Insert(insertIndex, newItemGroup);
            Items.ResumeNotifications();
        }

        private void ReplaceSelectedWithItemGrous(IEnumerable<ItemGroup> newItemGroups)
        {
            // Example: a group at index 2 that splits into X and Y is removed, then X goes to
            // index 2 and Y to index 3, keeping the returned order.
            int indexToInsertNewItemGroupsTo = Items.IndexOf(SelectedItem);

            Items.SuspendNotifications();
            Items.RemoveAt(indexToInsertNewItemGroupsTo);
            Option.RemoveAt(indexToInsertNewItemGroupsTo);
            foreach (var itemGroup in newItemGroups)
            {
                Items.Insert(indexToInsertNewItemGroupsTo, itemGroup);
                Option.Insert(indexToInsertNewItemGroupsTo, itemGroup);
                indexToInsertNewItemGroupsTo++;
            }
            Items.ResumeNotifications();
        }
        #endregion

        #region Protected method overrides
        protected override void OnSelectedItemChanged()
        {
            // The menu is rebuilt on every selection change; a cleared selection leaves it empty.
            ContextItems.Clear();
            if (SelectedItem == null)
            {
                base.OnSelectedItemChanged();
                return;
            }

            HandleItem(SelectedItem.CanSplitByAccess, SplitByAccess);
            HandleItem(SelectedItem.CanSplitByConstancy, SplitByConst);
            HandleItem(SelectedItem.CanSplitByStatic, SplitByStatic);
            HandleItem(SelectedItem.CanMerge, Merge);
            // Evaluated after the four checks, so it is added only when none of them added an
            // entry.
            HandleItem(ContextItems.Count == 0, NoOptionAvailable);

            // The base call then recomputes CanMoveUp and CanMoveDown.
            base.OnSelectedItemChanged();
        }
        #endregion


        private void HandleItem(bool canDoAction, string actionName)
        {
            if (!canDoAction)
            {
                return;
            }

            ContextItems.Add(actionName);
        }

        #region Public properties
        public RadObservableCollection<string> ContextItems
        {
            get;
            private set;
        }
        #endregion

    }
}
