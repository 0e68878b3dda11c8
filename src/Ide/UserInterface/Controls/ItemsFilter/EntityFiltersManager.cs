using System;
using System.Windows.Threading;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.ComponentModel;
using Telerik.JustCode.Services;

namespace Telerik.JustCode.UserInterface.Controls.ItemsFilter
{
    /// <summary>
    /// Applies a result list's filter bar a moment after its last change, so that typing does not
    /// refilter the list on every key. The current-file and current-project filters take the
    /// editor's active file (or its project) as their text.
    /// </summary>
    public class EntityFiltersManager<T> : IDisposable where T : SourceEntity
    {
        private static readonly TimeSpan delay = TimeSpan.FromMilliseconds(300);

        private readonly ItemsFilterViewModel<T> filtersViewModel;
        private readonly IEditorService editorService;
        private readonly Action applyFilter;
        private readonly DispatcherTimer timer;

        public EntityFiltersManager(ItemsFilterViewModel<T> filtersViewModel, IEditorService editorService, Action applyFilter)
        {
            this.filtersViewModel = filtersViewModel;
            this.editorService = editorService;
            this.applyFilter = applyFilter;
            this.timer = new DispatcherTimer { Interval = delay };
            this.timer.Tick += this.TimerTick;
            this.filtersViewModel.FilterChanged += this.FilterChanged;
        }

        /// <summary>
        /// Applies the filter once the delay has passed from now.
        /// </summary>
        public void ResetDelayedFilterAction()
        {
            this.timer.Stop();
            this.timer.Start();
        }

        public bool HasFilter()
        {
            return this.filtersViewModel.FilterText.Length > 0 || (this.filtersViewModel.SelectedItem != null && this.filtersViewModel.SelectedItem.Name == EntityFilters.TypeName);
        }

        public void ClearFilterText()
        {
            this.filtersViewModel.FilterText = string.Empty;
        }

        public void Dispose()
        {
            this.timer.Stop();
            this.filtersViewModel.FilterChanged -= this.FilterChanged;
        }

        private void FilterChanged(object sender, EntityFiltersEventArgs e)
        {
            string name = this.filtersViewModel.SelectedItem != null ? this.filtersViewModel.SelectedItem.Name : null;
            if ((name == EntityFilters.CurrentFile || name == EntityFilters.CurrentProject) && this.editorService != null)
            {
                FilePath current = this.editorService.GetCurrentFile();
                this.filtersViewModel.FilterText = current.IsNone ? string.Empty : name == EntityFilters.CurrentFile ? current.Path : current.ProjectName;
            }

            this.ResetDelayedFilterAction();
        }

        private void TimerTick(object sender, EventArgs e)
        {
            this.timer.Stop();
            this.applyFilter();
        }
    }
}
