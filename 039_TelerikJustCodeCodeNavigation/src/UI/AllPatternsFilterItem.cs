/*
 * The all-patterns entry: checking it selects every pattern and unchecking it clears them all.
 */
namespace Telerik.JustCode.CodeNavigation.UI
{
    public class AllPatternsFilterItem : PatternFilterItemBase
    {
        public AllPatternsFilterItem(PatternsFilterItemsViewModel viewModel, bool? isSelected)
            : base(viewModel, isSelected)
        {
        }

        protected override void OnSelectedChanged()
        {
            // Null, the partial state set by the view model, deliberately triggers nothing, so it
            // never cascades to the items.
            if (this.IsSelected != null)
            {
                if (this.IsSelected.Value == true)
                    this.viewModel.SelectAllFilters();
                else
                    this.viewModel.DeselectAllFilters();
            }

            base.OnSelectedChanged();
        }
    }
}
