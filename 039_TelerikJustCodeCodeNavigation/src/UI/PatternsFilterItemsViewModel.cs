using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Telerik.JustCode.BaseClassLibraryExtensions;
using Telerik.JustCode.CodeNavigation.Data;
using Telerik.JustCode.CommonSettings;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.CodeNavigation.UI
{
    public class PatternsFilterItemsViewModel : ViewModelBase
    {
        /// <summary>
        /// Set while the view model itself changes selections; UpdateSelectedFilters and
        /// DeselectAllFilters return early while it is true instead of recursing.
        /// </summary>
        private bool isInternallyTriggered;

        private readonly AllPatternsFilterItem allItemFilter;

        public event EventHandler<EventArgs> SelectedItemsChanged;

        private string selectedItemsText;

        /// <summary>
        /// Filters holds every entry for binding, with the all entry first; ItemFilters holds only
        /// the pattern entries, in the same order.
        /// </summary>
        public ObservableCollection<PatternFilterItemBase> Filters { get; set; }
        public List<PatternFilterItem> ItemFilters { get; set; }

        public PatternsFilterItemsViewModel()
        {
            this.Filters = new ObservableCollection<PatternFilterItemBase>();
            this.ItemFilters = new List<PatternFilterItem>();
            // The all entry starts checked, is created once and is reused by every Configure call.
            this.allItemFilter = new AllPatternsFilterItem(this, true);
        }

        public void Configure(List<ToDoItemPattern> toDoItemPatterns, IApplicationStateService applicationStateService)
        {
            this.Filters.Clear();
            this.ItemFilters.Clear();
            this.Filters.Add(this.allItemFilter);

            var checkedFilterCount = 0;

            foreach (var pattern in toDoItemPatterns)
            {
                this.AddPatternFilterItem(pattern, applicationStateService.Get<ApplicationState>());

                // AddPatternFilterItem appends to ItemFilters, so the last element is the entry
                // just added.
                if (this.ItemFilters[this.ItemFilters.Count - 1].IsSelected == true)
                    checkedFilterCount++;
            }

            // For example, with three patterns of which two are checked, the count is 2, which is
            // below 3, so the all entry becomes null; with none checked it becomes false, and with
            // all checked it becomes true. The flag stops DeselectAllFilters from running in the
            // false case.
            if (checkedFilterCount == 0)
            {
                this.isInternallyTriggered = true;
                this.allItemFilter.IsSelected = false;
                this.isInternallyTriggered = false;
            }
            else if (checkedFilterCount < this.ItemFilters.Count)
            {
                this.isInternallyTriggered = true;
                this.allItemFilter.IsSelected = null;
                this.isInternallyTriggered = false;
            }
            else
            {
                this.isInternallyTriggered = true;
                this.allItemFilter.IsSelected = true;
                this.isInternallyTriggered = false;
            }

            // Index 0 is the all entry, which Configure placed first in Filters.
            this.SelectedFilterIndex = 0;
            this.UpdateSelectedItemsText();
        }

        public void AddPatternFilterItem(ToDoItemPattern todoPattern, ApplicationState applicationState)
        {
            bool isChecked = true;
            var dict = applicationState.ToDoNavigatorDialogState.PatternsToChecked;
            // Checked states are keyed by pattern name, so patterns with the same name share one
            // entry. A missing or null entry defaults to checked and is written back as true.
            if (dict.ContainsKey(todoPattern.Name) && dict[todoPattern.Name] != null)
            {
                isChecked = applicationState.ToDoNavigatorDialogState.PatternsToChecked[todoPattern.Name].Value;
            }
            else
            {
                applicationState.ToDoNavigatorDialogState.PatternsToChecked[todoPattern.Name] = isChecked;
            }

            // The entry is built already checked or unchecked; this sets the field directly and
            // does not call UpdateSelectedFilters.
            var item = new PatternFilterItem(this, todoPattern, isChecked);
            this.Filters.Add(item);
            this.ItemFilters.Add(item);
        }

        public string SelectedItemsText
        {
            get { return this.selectedItemsText; }

            private set
            {
                if (this.selectedItemsText != value)
                {
                    this.selectedItemsText = value;
                    OnPropertyChanged("SelectedItemsText");
                }
            }
        }

        private int selectedFilterIndex;

        public int SelectedFilterIndex
        {
            get { return this.selectedFilterIndex; }
            set
            {
                if (this.selectedFilterIndex != value)
                {
                    this.selectedFilterIndex = value;
                    OnPropertyChanged("SelectedFilterIndex");
                }
            }
        }

        public void UpdateSelectedFilters()
        {
            if (this.isInternallyTriggered == false)
            {
                bool areAllSelected = true;
                bool areAllDeselected = true;
                // A null item state counts as not selected. With no pattern entries both flags
                // stay true, and the all entry becomes checked.
                this.ItemFilters.ForEach(x =>
                {
                    if (x.IsSelected == true)
                    {
                        areAllDeselected = false;
                    }
                    else
                    {
                        areAllSelected = false;
                    }
                });

                if (areAllSelected)
                {
                    this.allItemFilter.IsSelected = true;
                }
                else if (areAllDeselected)
                {
                    this.allItemFilter.IsSelected = false;
                }
                else
                {
                    // For example, items set to true, false and true clear both flags, which gives
                    // null: the partial state that AllPatternsFilterItem ignores.
                    this.allItemFilter.IsSelected = null;
                }

                this.UpdateSelectedItemsText();
                this.OnSelectedFiltersChanged();
            }
        }

        private void OnSelectedFiltersChanged()
        {
            if (this.SelectedItemsChanged != null)
            {
                this.SelectedItemsChanged(this, EventArgs.Empty);
            }
        }

        public void DeselectAllFilters()
        {
            if (this.isInternallyTriggered == false)
            {
                this.isInternallyTriggered = true;

                foreach (var filter in this.ItemFilters)
                {
                    filter.IsSelected = false;
                }

                this.isInternallyTriggered = false;
                this.UpdateSelectedItemsText();
                this.OnSelectedFiltersChanged();
            }
        }

        public void SelectAllFilters()
        {
            this.isInternallyTriggered = true;

            // Items that are already true ignore the assignment, because the setter reacts only to
            // a changed value.
            foreach (var filter in this.ItemFilters)
            {
                filter.IsSelected = true;
            }

            this.isInternallyTriggered = false;
            this.UpdateSelectedItemsText();
            this.OnSelectedFiltersChanged();
        }

        private void UpdateSelectedItemsText()
        {
            if (this.allItemFilter.IsSelected != null)
            {
                this.SelectedItemsText = this.allItemFilter.IsSelected.Value ? "<All>" : "<None>";
            }
            else
            {
                var selectedPatterns = string.Empty;
                foreach (var filter in this.ItemFilters)
                {
                    if (filter != null && filter.IsSelected == true)
                    {
                        if (string.IsNullOrEmpty(selectedPatterns))
                        {
                            selectedPatterns = filter.Name;
                        }
                        else
                        {
                            selectedPatterns += ", " + filter.Name;
                        }
                    }
                }

                this.SelectedItemsText = selectedPatterns;
            }
        }
    }
}
