/*
 * A filter entry for one to-do pattern, shown under the pattern's name in the owning
 * PatternsFilterItemsViewModel. Toggling it tells the owner to recompute the all-patterns state.
 * Update swaps in a changed pattern, refreshing the shown name and the pattern's regex.
 */
using Telerik.JustCode.CodeNavigation.Data;

namespace Telerik.JustCode.CodeNavigation.UI
{
    public class PatternFilterItem : PatternFilterItemBase
    {
        public PatternFilterItem(PatternsFilterItemsViewModel viewModel, ToDoItemPattern pattern, bool isSelected)
            : base(viewModel, isSelected)
        {
            this.Pattern = pattern;
            this.Name = pattern.Name;
        }

        public ToDoItemPattern Pattern { get; private set; }

        public void Update(ToDoItemPattern patternItem)
        {
            this.Pattern = patternItem;
            this.Name = patternItem.Name;
            this.Pattern.RefreshRegex();
        }

        protected override void OnSelectedChanged()
        {
            this.viewModel.UpdateSelectedFilters();
            base.OnSelectedChanged();
        }
    }
}
