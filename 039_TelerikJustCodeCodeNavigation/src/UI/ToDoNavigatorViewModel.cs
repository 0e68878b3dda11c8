/*
 * Shows a list of to-do results that can be narrowed by the patterns the user selects and by a
 * location filter, and remembers the chosen filter, grouping and pattern selections in application
 * state. The constructor hooks the event handlers, builds both filter view models and an
 * EntityFiltersManager that is given ApplyFiltersToItems as its callback, then restores the saved
 * state. Each change to the filter, the grouping or the pattern selection writes to the shared
 * state object and sets a dirty flag. Dispose saves the state only when that flag is set, and it
 * unhooks the handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Telerik.JustCode.CodeNavigation.Data;
using Telerik.JustCode.CodeNavigation.ToDoNavigator;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.ComponentModel;
using Telerik.JustCode.ComponentModel.Collections;
using Telerik.JustCode.Services;
using Telerik.JustCode.Services.Theme;
using Telerik.JustCode.Settings;
using Telerik.JustCode.UserInterface;
using Telerik.JustCode.UserInterface.Controls.ItemsFilter;
using Telerik.JustCode.UserInterface.Icons;

namespace Telerik.JustCode.CodeNavigation.UI
{
	public class ToDoNavigatorViewModel : FindResultsViewModel
	{
		private readonly EntityFiltersManager<SourceEntity> entityFiltersManager;

		private readonly IApplicationStateService applicationStateService;
		private readonly IThemeManager themeManager;

		/// <summary>
		/// Set by every save path; Dispose calls Save only when this is true, so a session with no
		/// changes writes nothing.
		/// </summary>
		private bool applicationStateChanged;
		private readonly CommonSettings.ApplicationState applicationState;

		public ToDoNavigatorViewModel(Action<SourceEntity, bool> gotoAction, List<ToDoItemPattern> toDoItemPatterns,
			IApplicationStateService applicationStateService, IEditorService editorService, IThemeManager themeManager)
			: base(gotoAction, false)
		{
			this.applicationStateService = applicationStateService;
			applicationState = applicationStateService.Get<CommonSettings.ApplicationState>();

			this.themeManager = themeManager;

			// Dispose checks the same condition before unsubscribing, so the handler is removed
			// only when it was added.
			if(this.themeManager != null && this.themeManager.ImageThemingUtilities.SupportImageTheming)
			{
				this.themeManager.ColorsProvider.ColorsChanged += ColorsProviderColorsChanged;
				InvertAllIcons();
			}

			PatternsFilterViewModel = new PatternsFilterItemsViewModel();
			PatternsFilterViewModel.SelectedItemsChanged += PatternFiltersChangedHandler;
			// The handler is attached before Configure, so any selection change raised during
			// configuration is also written to state.
			PatternsFilterViewModel.Configure(toDoItemPatterns, applicationStateService);		

			LocationFiltersViewModel = new ItemsFilterViewModel<SourceEntity>(EntityFilters.GetDefaultFilters());
			LocationFiltersViewModel.FilterChanged += FiltersChangedHandler;

			entityFiltersManager = new EntityFiltersManager<SourceEntity>(LocationFiltersViewModel, editorService, ApplyFiltersToItems);

			// Runs last because it needs LocationFiltersViewModel and the base group descriptors
			// to exist already.
			SetPreviousState();
		}

		private void ColorsProviderColorsChanged(object sender, EventArgs e)
		{
			InvertAllIcons();
		}

		private void InvertAllIcons()
		{
			// Falls back to the original icon when no inverted image is returned.
			ExpandAllImageSource = themeManager.GetInvertedImageSource(JustCodeIcons.ExpandAllImageSource) ??
						   JustCodeIcons.ExpandAllImageSource;

			CollapseAllImageSource = themeManager.GetInvertedImageSource(JustCodeIcons.CollapseAllImageSource) ??
									 JustCodeIcons.CollapseAllImageSource;
		}		

		private void FiltersChangedHandler(object sender, EntityFiltersEventArgs e)
		{
			try
			{
				// If the sender is not this filter view model or has no selected item, the
				// exception is swallowed and no state is saved.
				string filterName = (sender as ItemsFilterViewModel<SourceEntity>).SelectedItem.Name;
				SaveFilterState(filterName);
			}
			catch (Exception)
			{
			}
		}

		private void SaveFilterState(string filterName)
		{
			applicationState.ToDoNavigatorDialogState.FilterName = filterName;
			applicationStateChanged = true;
		}

		private void SetPreviousState()
		{
			string groupDescriptorName = applicationState.ToDoNavigatorDialogState.GroupDescriptorName;
			string filterName = applicationState.ToDoNavigatorDialogState.FilterName;

			LocationFiltersViewModel.SetFilter(filterName);
			ApplyGroupDescriptor(groupDescriptorName);
		}

		public override List<GroupDescription> AppliedGroupDescriptors
		{
			get
			{
				return base.AppliedGroupDescriptors;
			}
			set
			{
				SaveGroupDescriptorsState(value);
				base.AppliedGroupDescriptors = value;
			}
		}

		private void SaveGroupDescriptorsState(List<GroupDescription> value)
		{
			// Finds the grouping by reference equality with the assigned list; when nothing
			// matches, the default entry's Key is null and an empty name is stored.
			applicationState.ToDoNavigatorDialogState.GroupDescriptorName = GroupDescriptors
				.FirstOrDefault(x => x.Value == value).Key ?? "";
			applicationStateChanged = true;
		}


		public void Add(IList<ToDoSourceEntity> entitiesToAdd)
		{
			Add(entitiesToAdd.Cast<SourceEntity>());
		}

		public void Remove(IEnumerable<ToDoSourceEntity> entitiesToRemove)
		{
			Remove(entitiesToRemove.Cast<SourceEntity>());
		}

		private void PatternFiltersChangedHandler(object sender, EventArgs e)
		{
			entityFiltersManager.ResetDelayedFilterAction();
			// Save the state

			var state = applicationState.ToDoNavigatorDialogState.PatternsToChecked;
			// Stores each pattern's selection under its name, overwriting earlier values; names no
			// longer listed keep their old entries.
			foreach (PatternFilterItem item in PatternsFilterViewModel.ItemFilters)
				state[item.Name] = item.IsSelected;

			applicationStateChanged = true;
		}

		public void ApplyFiltersToItems()
		{
			// A null IsSelected counts as unselected.
			var selectedIDs = new HashSet<Guid>(PatternsFilterViewModel.ItemFilters
				.Where(x => x.IsSelected.GetValueOrDefault()).Select(x => x.Pattern.ID));

			// Installs a predicate only when something is excluded; for example, with three
			// patterns all selected and no location filter, the Filter is cleared and every node
			// shows.
			if(entityFiltersManager.HasFilter() || selectedIDs.Count < PatternsFilterViewModel.ItemFilters.Count)
				Results.Filter = node =>
				{
					// Nodes that are not to-do entities always pass, so only to-do items are
					// filtered.
					var locationItem = node as SourceEntityNode;
					if(locationItem == null)
						return true;

					var item = locationItem.SourceEntity as ToDoSourceEntity;
					if(item == null)
						return true;

					// selectedIDs is captured at this call, so a later selection change needs
					// another ApplyFiltersToItems call to take effect.
					return selectedIDs.Contains(item.PatternId) && LocationFiltersViewModel.FilterPredicate(item);
				};
			else
				Results.Filter = null;
		}

		public PatternsFilterItemsViewModel PatternsFilterViewModel { get; private set; }
		public ItemsFilterViewModel<SourceEntity> LocationFiltersViewModel { get; set; }

		public void Dispose()
		{
			if(entityFiltersManager != null)
				entityFiltersManager.Dispose();

			if(applicationStateChanged)
				applicationStateService.Save();

			if(PatternsFilterViewModel != null)
				PatternsFilterViewModel.SelectedItemsChanged -= PatternFiltersChangedHandler;

			if(themeManager != null && themeManager.ImageThemingUtilities.SupportImageTheming)
				themeManager.ColorsProvider.ColorsChanged -= ColorsProviderColorsChanged;
		}

		public override void ClearResults()
		{
			base.ClearResults();
			// Also empties the manager's filter text, so the next results start without a text
			// filter.
			entityFiltersManager.ClearFilterText();
		}
	}
}
