/*
 * Base class for filter list entries, holding a display name and a tri-state selection in which
 * null stands for a partial selection. Setting IsSelected to a different value raises
 * PropertyChanged first and then calls the OnSelectedChanged hook, which subclasses use to update
 * the owning view model. The constructor assigns the field directly, so the initial state never
 * triggers the hook.
 */
using Telerik.JustCode.BaseClassLibraryExtensions;

namespace Telerik.JustCode.CodeNavigation.UI
{
    public class PatternFilterItemBase : ViewModelBase
    {
        private string name;
        private bool? isSelected;

        protected readonly PatternsFilterItemsViewModel viewModel;

        public string Name
        {
            get
            {
                return this.name;
            }

            protected set
            {
                if (this.name != value)
                {
                    this.name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        public PatternFilterItemBase(PatternsFilterItemsViewModel viewModel, bool? isSelected)
        {
            this.viewModel = viewModel;
            this.isSelected = isSelected;
        }

        public bool? IsSelected
        {
            get
            {
                return this.isSelected;
            }
            set
            {
                if (this.isSelected != value)
                {
                    this.isSelected = value;
                    OnPropertyChanged("IsSelected");
                    this.OnSelectedChanged();
                }
            }
        }

        protected virtual void OnSelectedChanged()
        {
        }
    }
}
