using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.BaseClassLibraryExtensions;

namespace Telerik.JustCode.UserInterface.Controls.ItemsFilter
{
    /// <summary>
    /// The filter bar over a result list: the named filters to choose from, the chosen one (the first
    /// at start) and the text it tests the items with.
    /// </summary>
    public class ItemsFilterViewModel<T> : ViewModelBase
    {
        private ItemsFilter<T> selectedItem;
        private string filterText = string.Empty;

        public ItemsFilterViewModel(IDictionary<string, Func<string, T, bool>> filters)
        {
            this.Items = filters.Select(filter => new ItemsFilter<T>(filter.Key, filter.Value)).ToList();
            this.selectedItem = this.Items.FirstOrDefault();
        }

        public event EventHandler<EntityFiltersEventArgs> FilterChanged;

        public List<ItemsFilter<T>> Items { get; private set; }

        public ItemsFilter<T> SelectedItem
        {
            get { return this.selectedItem; }
            set
            {
                if (this.selectedItem != value)
                {
                    this.selectedItem = value;
                    this.OnPropertyChanged("SelectedItem");
                    this.OnFilterChanged();
                }
            }
        }

        public string FilterText
        {
            get { return this.filterText; }
            set
            {
                value = value ?? string.Empty;
                if (this.filterText != value)
                {
                    this.filterText = value;
                    this.OnPropertyChanged("FilterText");
                    this.OnFilterChanged();
                }
            }
        }

        /// <summary>
        /// Chooses the filter of that name; an unknown name keeps the chosen one.
        /// </summary>
        public void SetFilter(string filterName)
        {
            ItemsFilter<T> filter = this.Items.FirstOrDefault(item => item.Name == filterName);
            if (filter != null)
            {
                this.SelectedItem = filter;
            }
        }

        public bool FilterPredicate(T item)
        {
            return this.selectedItem == null || this.selectedItem.Predicate(this.filterText, item);
        }

        private void OnFilterChanged()
        {
            if (this.FilterChanged != null)
            {
                this.FilterChanged(this, new EntityFiltersEventArgs());
            }
        }
    }
}
