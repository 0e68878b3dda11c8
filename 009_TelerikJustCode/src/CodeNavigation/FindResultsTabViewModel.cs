using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.CommonSettings;
using Telerik.JustCode.ComponentModel;
using Telerik.JustCode.ComponentModel.Collections;
using Telerik.JustCode.ModuleUserInterfaceComponentsHelpers.FindResultsHelpers;
using Telerik.JustCode.Services;
using Telerik.JustCode.Services.Theme;
using Telerik.JustCode.Settings;
using Telerik.JustCode.UserInterface;
using Telerik.JustCode.UserInterface.Controls.ItemsFilter;
using Telerik.JustCode.UserInterface.Icons;

namespace Telerik.JustCode.CodeNavigation
{
    /// <summary>
    /// Class that populates all the information regarding current declaration search, declaration itself and search results.
    /// </summary>
    public class FindResultsTabViewModel : FindResultsViewModel, IDisposable
    {
        private readonly Dictionary<string, Predicate<object>> readWriteFilters;
        private readonly IApplicationStateService applicationStateService;
        private readonly IThemeManager themeManager;
        private readonly ApplicationState applicationState;
        private readonly EntityFiltersManager<SourceEntity> entityFiltersManager;
        private ImageSource refreshImageSource;
        private ImageSource findUsagesAllImageSource;
        private ImageSource findUsagesOutImageSource;
        private ImageSource findUsagesInImageSource;
        private ICommand gotoDeclarationCommand;
        private ICommand refreshCommand;
        private ICommand filterByAllCommand;
        private ICommand filterByReadOnlyCommand;
        private ICommand filterByWriteOnlyCommand;
        private ICommand setAsSelectedCommand;
        private ItemsFilterViewModel<SourceEntity> locationFiltersViewModel;
        private Predicate<object> currentReadWriteFilter;
        private bool isSelected;
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                if (isSelected != value)
                {
                    isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }
        private string title;
        private string tabTitle;
        private readonly int maxTabTitleLength = 50;
        private SourceEntity declaration;
        private bool applicationStateChanged;
        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="gotoAction"></param>
        /// <param name="mainViewModel"></param>
        public FindResultsTabViewModel(Action<SourceEntity, bool> gotoAction, FindResultsToolWindowViewModel mainViewModel, 
            IApplicationStateService applicationStateService, IEditorService editorService, IThemeManager themeManager)
            : base(gotoAction, true)
        {
            this.applicationStateService = applicationStateService;
            this.applicationState = applicationStateService.Get<ApplicationState>();
            this.themeManager = themeManager;
            if(this.themeManager != null && this.themeManager.ImageThemingUtilities.SupportImageTheming)
            {
                this.themeManager.ColorsProvider.ColorsChanged += ColorsProviderColorsChanged;
                InvertAllIcons();
            }
            readWriteFilters = FiltersNames.GetDefaultFilters();
            CodeFontFamily = mainViewModel.CodeFontFamily;
            CodeFontSize = mainViewModel.CodeFontSize;
            LocationFiltersViewModel = new ItemsFilterViewModel<SourceEntity>(EntityFilters.GetDefaultFilters());
            LocationFiltersViewModel.FilterChanged += FiltersChangedHandler;
            currentReadWriteFilter = readWriteFilters[FiltersNames.All];
            this.entityFiltersManager = new EntityFiltersManager<SourceEntity>(this.LocationFiltersViewModel, editorService, ApplyFiltersToItems);
            SetPreviousState();
        }

        public ImageSource RefreshImageSource
        {
            get
            {
                if (refreshImageSource == null)
                {
                    refreshImageSource = JustCodeIcons.RefreshImageSource;
                  
                }
                return refreshImageSource;
            }
            private set
            {
                refreshImageSource = value;
                OnPropertyChanged("RefreshImageSource");
            }
        }
        public ImageSource FindUsagesAllImageSource
        {
            get
            {
                if (findUsagesAllImageSource == null)
                {
                    findUsagesAllImageSource = JustCodeIcons.FindUsagesAllImageSource;
                }
                return findUsagesAllImageSource;
            }
            private set
            {
                findUsagesAllImageSource = value;
                OnPropertyChanged("FindUsagesAllImageSource");
            }
        }
                
        public ImageSource FindUsagesOutImageSource
        {
            get
            {
                if (findUsagesOutImageSource == null)
                {
                    findUsagesOutImageSource = JustCodeIcons.FindUsagesOutImageSource;
                }
                return findUsagesOutImageSource;
            }
            private set
            {
                findUsagesOutImageSource = value;
                OnPropertyChanged("FindUsagesOutImageSource");
            }
        }
        
        public ImageSource FindUsagesInImageSource
        {
            get
            {
                if (findUsagesInImageSource == null)
                {
                    findUsagesInImageSource = JustCodeIcons.FindUsagesInImageSource;
                }
                return findUsagesInImageSource;
            }
            private set
            {
                findUsagesInImageSource = value;
                OnPropertyChanged("FindUsagesInImageSource");
            }
        }

        /// <summary>
        /// Gets the indicator of the view model being closeable.
        /// </summary>
        /// <value>The indicator of the view model being closeable.</value>
        public bool IsClosable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets or sets the applied group names.
        /// </summary>
        /// <value>The list of applied group names.</value>
        public override List<GroupDescription> AppliedGroupDescriptors
        {
            get
            {

                return base.AppliedGroupDescriptors;
            }
            set
            {
                this.SaveGroupDescriptorsState(value);
                base.AppliedGroupDescriptors = value;
            }
        }

        /// <summary>
        /// Gets or sets the action executed with refresh execution.
        /// </summary>
        /// <value>Refresh execution action.</value>
        public Action RefreshCommandAction
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the service for filtering a collection of entities by their location in the file system.
        /// </summary>
        /// <value>The service for filtering a collection of entities by their location in the file system.</value>
        public ItemsFilterViewModel<SourceEntity> LocationFiltersViewModel
        {
            get
            {
                return locationFiltersViewModel;
            }
            set
            {
                locationFiltersViewModel = value;
                OnPropertyChanged("LocationFiltersViewModel");
            }
        }


        /// <summary>
        /// Gets the command for navigating to the acting symbol's declaration.
        /// </summary>
        /// <value>The command for navigating to the acting symbol's declaration.</value>
        public ICommand GotoDeclarationCommand
        {
            get
            {
                if (gotoDeclarationCommand == null)
                {
                    gotoDeclarationCommand = new DelegateCommand(GoToDeclaration, CanGoToDeclaration);
                }
                return gotoDeclarationCommand;
            }
        }

        /// <summary>
        /// Gets the command for refreshing the search.
        /// </summary>
        /// <value>The command for refreshing the search.</value>
        public ICommand RefreshCommand
        {
            get
            {
                if (refreshCommand == null)
                {
                    refreshCommand = new DelegateCommand(Refresh, CanRefresh);
                }
                return refreshCommand;
            }
        }

        /// <summary>
        /// Gets the command for applying filter on the actual search results -- All.
        /// </summary>
        /// <value>The command for applying filter on the actual search results -- All.</value>
        public ICommand FilterByAllCommand
        {
            get
            {
                if (filterByAllCommand == null)
                {
                    filterByAllCommand = new DelegateCommand(FilterByAll);
                }
                return filterByAllCommand;
            }
        }

        /// <summary>
        /// Gets the command for applying filter on the actual search results -- Read.
        /// </summary>
        /// <value>The command for applying filter on the actual search results -- Read.</value>
        public ICommand FilterByReadOnlyCommand
        {
            get
            {
                if (filterByReadOnlyCommand == null)
                {
                    filterByReadOnlyCommand = new DelegateCommand(FilterByReadOnly, CanFilterByReadOnly);
                }
                return filterByReadOnlyCommand;
            }
        }

        /// <summary>
        /// Gets the command for applying filter on the actual search results -- Write.
        /// </summary>
        /// <value>The command for applying filter on the actual search results -- Write.</value>
        public ICommand FilterByWriteOnlyCommand
        {
            get
            {
                if (filterByWriteOnlyCommand == null)
                {
                    filterByWriteOnlyCommand = new DelegateCommand(FilterByWriteOnly, CanFilterByWriteOnly);
                }
                return filterByWriteOnlyCommand;
            }
        }

        /// <summary>
        /// Gets the command for setting tab as selected.
        /// </summary>
        /// <value>The command for setting tab as selected.</value>
        public ICommand SetAsSelectedCommand
        {
            get
            {
                if (setAsSelectedCommand == null)
                {
                    setAsSelectedCommand = new DelegateCommand(() => { IsSelected = true; });

                }
                return setAsSelectedCommand;
            }
        }
        
        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value>The title.</value>
        public string TabTitle
        {
            get
            {
                return this.tabTitle;
            }
            set
            {
                this.tabTitle = value;
            }
        }

        public string TabText
        {
            get
            {
                string tabTitleText = this.tabTitle ?? string.Empty;
                if (Declaration != null)
                {
                    return
                        string.Format(tabTitleText, Declaration.Name);
                }
                return tabTitleText;
            }
        }

        public string TabDisplayText
        {
            get
            {
                string title = TabText;
                if (title.Length > maxTabTitleLength)
                {
                    title = title.Substring(0, maxTabTitleLength / 2) + ("...") + title.Substring(title.Length - maxTabTitleLength / 2, maxTabTitleLength / 2);

                }
                return title;
            }
        }

        /// <summary>
        /// Gets or sets the declaration.
        /// </summary>
        /// <value>The declaration.</value>
        public SourceEntity Declaration
        {
            get
            {
                return this.declaration;
            }
            set
            {
                if (this.declaration != value)
                {
                    this.declaration = value;
                    OnPropertyChanged("Declaration");
                    ((DelegateCommand)GotoDeclarationCommand).RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the text for caption.
        /// </summary>
        /// <value>The text for caption.</value>
        public string Title
        {
            get
            {
                return title ?? string.Empty;
            }
            set
            {
                if (title != value)
                {
                    title = value;
                    OnPropertyChanged("Title");
                }
            }
        }

        /// <summary>
        /// Applies current filters to Items collection. 
        /// </summary>
        public void ApplyFiltersToItems()
        {
            Predicate<object> filterPredicate;
            if (entityFiltersManager.HasFilter() || currentReadWriteFilter != null)
                filterPredicate = item =>
                {
                    var node = item as SourceEntityNode;
                    if (node == null)
                        return true;
                    var entity = node.SourceEntity;
                    if (entity == null)
                        return true;

                    return LocationFiltersViewModel.FilterPredicate(entity) &&
                     (currentReadWriteFilter == null || currentReadWriteFilter(item));
                };
            else
                filterPredicate = null;

            this.Results.Filter = filterPredicate;
        }

        private void ColorsProviderColorsChanged(object sender, EventArgs e)
        {
            this.InvertAllIcons();
            this.Results.Refresh();
        }

        private void InvertAllIcons()
        {
            this.RefreshImageSource = themeManager.GetInvertedImageSource(JustCodeIcons.RefreshImageSource) ?? JustCodeIcons.RefreshImageSource;
            this.ExpandAllImageSource = themeManager.GetInvertedImageSource(JustCodeIcons.ExpandAllImageSource) ?? JustCodeIcons.ExpandAllImageSource;
            this.CollapseAllImageSource = themeManager.GetInvertedImageSource(JustCodeIcons.CollapseAllImageSource) ?? JustCodeIcons.CollapseAllImageSource;
            this.FindUsagesAllImageSource = themeManager.GetInvertedImageSource(JustCodeIcons.FindUsagesAllImageSource) ?? JustCodeIcons.FindUsagesAllImageSource;
            this.FindUsagesOutImageSource = themeManager.GetInvertedImageSource(JustCodeIcons.FindUsagesOutImageSource) ?? JustCodeIcons.FindUsagesOutImageSource;
            this.FindUsagesInImageSource = themeManager.GetInvertedImageSource(JustCodeIcons.FindUsagesInImageSource) ?? JustCodeIcons.FindUsagesInImageSource;
        }

        private void FiltersChangedHandler(object sender, EntityFiltersEventArgs e)
        {
            var filterName = (sender as ItemsFilterViewModel<SourceEntity>).SelectedItem.Name;
            SaveFilterState(filterName);
        }

        private void SaveFilterState(string filterName) 
        {
            this.applicationState.FindResultsDialogState.FilterName = filterName;
            this.applicationStateChanged = true;        
        }

        private void SetPreviousState()
        {
            var lastUsedGroupDescriptorName = this.applicationState.FindResultsDialogState.GroupDescriptorName;
            var lastUsedFilterName = this.applicationState.FindResultsDialogState.FilterName;

            this.locationFiltersViewModel.SetFilter(lastUsedFilterName);
            this.ApplyGroupDescriptor(lastUsedGroupDescriptorName);
        }

        private void SaveGroupDescriptorsState(List<GroupDescription> value)
        {
            this.applicationState.FindResultsDialogState.GroupDescriptorName =
                this.GroupDescriptors.FirstOrDefault(x => x.Value == value).Key ?? "";

            this.applicationStateChanged = true;        
        }

        /// <summary>
        /// Goes to the acting symbol's declaration.
        /// </summary>
        private void GoToDeclaration()
        {
            Goto(Declaration, false);
        }

        /// <summary>
        /// Tests if the going to declaration command can be executed.
        /// </summary>
        /// <returns>True if the the action can be executed, false otherwise.</returns>
        private bool CanGoToDeclaration()
        {
            return Declaration != null;
        }

        /// <summary>
        /// Filter search results by All.
        /// </summary>
        private void FilterByAll()
        {
            currentReadWriteFilter = readWriteFilters[FiltersNames.All];
            ApplyFiltersToItems();
            IsFiltered = false;
        }

        /// <summary>
        /// Filter search results by Write.
        /// </summary>
        private void FilterByWriteOnly()
        {
            currentReadWriteFilter = readWriteFilters[FiltersNames.WriteOnly];
            ApplyFiltersToItems();
            IsFiltered = true;
        }

        /// <summary>
        /// Filter search results by Read.
        /// </summary>
        private void FilterByReadOnly()
        {
            currentReadWriteFilter = readWriteFilters[FiltersNames.ReadOnly];
            ApplyFiltersToItems();
            IsFiltered = true;
        }

        /// <summary>
        /// Test if there are any results left after filtering by Write.
        /// </summary>
        /// <returns>True if there are any results left, false otherwise.</returns>
        private bool CanFilterByWriteOnly()
        {
            return ContainsNodesWithAccess(LineContentAccessType.Write);
        }

        /// <summary>
        /// Test if there are any results left after filtering by Read.
        /// </summary>
        /// <returns>True if there are any results left, false otherwise.</returns>
        private bool CanFilterByReadOnly()
        {
            return ContainsNodesWithAccess(LineContentAccessType.Read);
        }

        /// <summary>
        /// Refreshes the search.
        /// </summary>
        private void Refresh()
        {
            if (RefreshCommandAction != null)
                RefreshCommandAction();
        }
        /// <summary>
        /// Tests if refresh action can be executed.
        /// </summary>
        /// <returns>True if the action can execute, false otherwise.</returns>
        private bool CanRefresh()
        {
            return RefreshCommandAction != null;
        }

        /// <summary>
        /// Test if there are any results left after filtering.
        /// </summary>
        /// <param name="accessType">The access type selected.</param>
        /// <returns>True if there are any results left, false otherwise.</returns>
        private bool ContainsNodesWithAccess(LineContentAccessType accessType)
        {
            Func<SourceEntityNode, bool> pred =
                entityNode =>
                    {
                        if (entityNode != null)
                        {
                            var entity = entityNode.SourceEntity;
                            var lineContent = entity as LineContentSourceEntity;
                            if (lineContent != null && (lineContent.AccessType & accessType) == accessType)
                                return true;
                        }

                        return false;
                    };

            var collection = this.Results.SourceCollection as IEnumerable<SourceEntityNode>;

            return collection != null && collection.Any(x => pred(x));
        }
        
        public void Dispose()
        {
            if(this.locationFiltersViewModel != null)
            {
                this.locationFiltersViewModel.FilterChanged -= FiltersChangedHandler;
            }

            if(this.themeManager != null && this.themeManager.ImageThemingUtilities.SupportImageTheming)
            {
                this.themeManager.ColorsProvider.ColorsChanged -= ColorsProviderColorsChanged;
            }

            if (this.entityFiltersManager != null)
            {
                this.entityFiltersManager.Dispose();
            }
            if (applicationStateChanged)
                this.applicationStateService.Save();
        }

        protected override void OnSearchFinished()
        {
            ((DelegateCommand)FilterByReadOnlyCommand).RaiseCanExecuteChanged();
            ((DelegateCommand)FilterByWriteOnlyCommand).RaiseCanExecuteChanged();
            base.OnSearchFinished();
        }
    }
}
