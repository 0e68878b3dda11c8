/*
 * Holds the state of the find-results window: the result tabs with the newest first, the selected
 * tab, and three close commands. AddNewResultsTab trims the list to the tab limit read from
 * NavigationSettings, puts the new tab at the front and selects it. Selecting a tab raises
 * CaptionChanged, whose handlers read Caption built from that tab. Every change to the tab
 * collection re-evaluates the close-all commands, which both require more than one tab. Dispose
 * passes disposal on to each tab but leaves the list as it is.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.JustCode.CodeNavigation.ViewModels;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.CommonSettings;
using Telerik.JustCode.ComponentModel;
using Telerik.JustCode.Serialization;
using Telerik.JustCode.Settings;
using Telerik.JustCode.UserInterface;
using Telerik.JustCode.UserInterface.FileNavigation;
using Telerik.Windows.Data;


namespace Telerik.JustCode.CodeNavigation
{
    /// <summary>
    /// ViewModel of the FindResultsWindow
    /// </summary>
    public class FindResultsToolWindowViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Used only to read the tab limit each time a tab is added, so a changed setting applies
        /// from the next search on.
        /// </summary>
        private readonly ISettingsProvider settingsProvider;
        private RadObservableCollection<FindResultsTabViewModel> tabViewModels;
        private FindResultsTabViewModel selectedTab;
        /// <summary>
        /// The command fields start null and are created on the first read of their properties, so
        /// each property then hands out the same instance.
        /// </summary>
        private ICommand closeTabCommand;
        private ICommand closeAllTabsCommand;
        private ICommand closeAllButThisCommand;

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="FindResultsToolWindowViewModel" /> class.
        /// </summary>
        /// <param name="codeFontFamily">The code font family.</param>
        /// <param name="codeFontSize">Size of the code font.</param>
        /// <param name="settingsProvider">The settings provider.</param>
        public FindResultsToolWindowViewModel(FontFamily codeFontFamily, double codeFontSize, ISettingsProvider settingsProvider)
        {
            this.settingsProvider = settingsProvider;
            this.CodeFontFamily = codeFontFamily;
            this.CodeFontSize = codeFontSize;
            this.tabViewModels = new RadObservableCollection<FindResultsTabViewModel>();
            // Subscribed here so that the CanExecute state of the close-all commands follows every
            // add, remove or clear.
            this.tabViewModels.CollectionChanged += TabsCollectionChanged;
        }
        #endregion

        #region Events

        /// <summary>
        /// Occurs when property value is changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Occures when the SelectedItem of the FindResultsWindow is Changed
        /// </summary>
        public event EventHandler CaptionChanged;
        #endregion

        #region Commands
        /// <summary>
        /// Command for closing a results tab
        /// </summary>
        public ICommand CloseTabCommand
        {
            get
            {
                if (this.closeTabCommand == null)
                {
                    this.closeTabCommand = new DelegateCommand<FindResultsTabViewModel>(this.CloseTab);
                }

                return this.closeTabCommand;
            }
        }

        /// <summary>
        /// Command for closing all results tab but this
        /// </summary>
        public ICommand CloseAllButThisCommand
        {
            get
            {
                if (this.closeAllButThisCommand == null)
                {
                    // CanCloseAllButThisTab ignores its tab parameter; only the tab count matters.
                    this.closeAllButThisCommand = new DelegateCommand<FindResultsTabViewModel>(this.CloseAllButThisTab, this.CanCloseAllButThisTab);
                }

                return this.closeAllButThisCommand;
            }
        }

        /// <summary>
        /// Command for closing all results tab
        /// </summary>
        public ICommand CloseAllTabsCommand
        {
            get
            {
                if (this.closeAllTabsCommand == null)
                {
                    this.closeAllTabsCommand = new DelegateCommand(this.CloseAllTabs, this.CanCloseAllTabs);
                }

                return this.closeAllTabsCommand;
            }
        }
        #endregion

        #region Public properties
        /// <summary>
        /// The Caption of the window is the current "find what" context.
        /// </summary>
        public string Caption
        {
            get
            {
                // With no selection the caption falls back to a fixed title.
                if (this.SelectedTab == null)
                {
                    return "Find Results";
                }

                // Title and TabText are joined with nothing between them.
                return this.SelectedTab.Title + this.SelectedTab.TabText;
            }
        }

        /// <summary>
        /// Gets or sets the code font family.
        /// </summary>
        public FontFamily CodeFontFamily { get; set; }

        /// <summary>
        /// Gets or sets the size of the code font.
        /// </summary>
        public double CodeFontSize { get; set; }

        /// <summary>
        /// Gets or sets the tab view models.
        /// </summary>
        public RadObservableCollection<FindResultsTabViewModel> TabViewModels
        {
            get
            {
                return this.tabViewModels;
            }

            set
            {
                if (this.tabViewModels != value)
                {
                    this.tabViewModels = value;
                    this.OnPropertyChanged("TabViewModels");
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected tab.
        /// </summary>
        /// <value>The selected tab.</value>
        public FindResultsTabViewModel SelectedTab
        {
            get
            {
                return this.selectedTab;
            }

            set
            {
                if (value != this.selectedTab)
                {
                    // The field is set before either event is raised, so a CaptionChanged handler
                    // reading Caption already sees the new tab.
                    this.selectedTab = value;
                    this.OnCaptionChanged();
                    this.OnPropertyChanged("SelectedTab");
                }
            }
        }

        /// <summary>
        /// Gets or sets the tab view model to add results.
        /// </summary>
        /// <value>The tab view model to add results.</value>
        public FindResultsTabViewModel TabViewModelToAddResults { get; set; }

        /// <summary>
        /// Gets or sets the highlighting colors.
        /// </summary>
        /// <value>The highlighting colors.</value>
        public IDictionary<HighlightingKind, Color> HighlightingColors { get; set; }
        #endregion

        /// <summary>
        /// Adds the new results tab.
        /// </summary>
        /// <param name="newTab">The new tab.</param>
        public void AddNewResultsTab(FindResultsTabViewModel newTab)
        {
            var find = this.settingsProvider.Get<NavigationSettings>();
            // FindResultsTabsCount is the most tabs the window keeps, counting the one being
            // added.
            int findResultsTabsCount = (int)find.FindResultsTabsCount;

            // Trims to one below the limit to leave room for the new tab. With a limit of 5, five
            // tabs lose index 4 and the new tab makes five again. Seven tabs, left over after the
            // limit was lowered, lose indexes 6, 5 and 4.
            if (this.TabViewModels.Count >= findResultsTabsCount - 1)
            {
                for (var i = this.TabViewModels.Count - 1; i >= findResultsTabsCount - 1; i--)
                {
                    // Removing from the end keeps the indexes still to be visited valid; the
                    // oldest tabs sit at the end because new ones go in at 0.
                    this.TabViewModels.RemoveAt(i);
                }
            }

            this.TabViewModels.Insert(0, newTab);
            // Set after the insert, so the selection and caption always name a tab that is already
            // in the list.
            this.SelectedTab = newTab;
        }

        /// <summary>
        /// Called when [caption changed].
        /// </summary>
        public void OnCaptionChanged()
        {
            var handler = this.CaptionChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            if (this.TabViewModels != null)
            {
                foreach(var currentTab in this.TabViewModels)
                {
                    currentTab.Dispose();
                }
            }
        }

        /// <summary>
        /// Raises the  <see cref="PropertyChanged"/> event.
        /// </summary>
        /// <param name="name">The name.</param>
        protected void OnPropertyChanged(string name)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        private void CloseTab(FindResultsTabViewModel tabViewModel)
        {
            // if the tab is currently selected then remove it and set as selected tab the next one.
            if (tabViewModel == this.selectedTab)
            {
                // The index is taken before removal so that the neighbour sliding into that slot
                // can be selected.
                var currentIndex = this.TabViewModels.IndexOf(tabViewModel);

                this.TabViewModels.Remove(tabViewModel);

                var newCount = this.TabViewModels.Count;
                if (newCount > 0)
                {
                    // Example: in [A, B, C], closing the selected B selects C at index 1. Closing
                    // the selected C gives index 2, which equals the new count 2, so it is clamped
                    // to 1 and B is selected.
                    if (currentIndex >= newCount)
                    {
                        currentIndex = newCount - 1;
                    }

                    this.SelectedTab = this.TabViewModels[currentIndex];
                }
            }
            else
            {
                // Removing a tab that is not in the list does nothing.
                this.TabViewModels.Remove(tabViewModel);
            }
        }
        
        private void CloseAllTabs()
        {
            // Clearing triggers TabsCollectionChanged, after which both close-all commands report
            // that they cannot run.
            this.TabViewModels.Clear();
        }

        private bool CanCloseAllTabs()
        {
            // Requires at least two tabs, so a single tab can only be closed through CloseTab.
            var canClose = this.TabViewModels.Count > 1;
            return canClose;
        }
        
        private void CloseAllButThisTab(FindResultsTabViewModel tabViewModel)
        {
            // Selecting the kept tab first updates the caption before the other tabs go.
            this.SelectedTab = tabViewModel;
            // The tabs to remove are copied into a list first, because removing them while
            // enumerating the live Where query over the same collection would throw.
            var resultTabsToBeRemoved = this.TabViewModels.Where(x => x != tabViewModel).ToList();
            // Change notifications are held back during the loop and resumed once at the end.
            this.TabViewModels.SuspendNotifications();
            foreach (var currentTab in resultTabsToBeRemoved)
            {
                this.TabViewModels.Remove(currentTab);
            }

            this.TabViewModels.ResumeNotifications();
        }

        private bool CanCloseAllButThisTab(FindResultsTabViewModel tabViewModel)
        {
            var canClose = this.TabViewModels.Count > 1;
            return canClose;
        }

        /// <summary>
        /// Both casts go through the lazy getters, so reading the properties here also creates the
        /// commands if no binding has read them yet. Raising CanExecuteChanged makes bound buttons
        /// and menu items check the count rule again.
        /// </summary>
        private void TabsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            ((DelegateCommand<FindResultsTabViewModel>)this.CloseAllButThisCommand).RaiseCanExecuteChanged();
            ((DelegateCommand<object>)this.CloseAllTabsCommand).RaiseCanExecuteChanged();
        }
    }
}
