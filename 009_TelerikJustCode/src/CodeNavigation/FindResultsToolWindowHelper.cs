/*
 * Runs the Find Results tool window. It builds the view and view model the first time the window
 * is fetched, then opens a new results tab or reuses the current one when a search starts. It adds
 * result batches to that tab and moves the editor to a result when one is chosen. StartSearch must
 * run before AddResults for each search, because it sets TabViewModelToAddResults, the tab that
 * AddResults fills. Every public entry point catches and logs exceptions instead of passing them
 * to the caller.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Threading;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Logging;
using Telerik.JustCode.CodeNavigation;
using Telerik.JustCode.Services;
using Telerik.JustCode.Services.Theme;
using Telerik.JustCode.Settings;
using Telerik.JustCode.UserInterface;
using Telerik.JustCode.UserInterface.Goto;

namespace Telerik.JustCode.CodeNavigation
{
    public class FindResultsToolWindowHelper
    {
        private readonly IApplicationService applicationService;
        private readonly IApplicationStateService applicationStateService;
        private readonly IToolWindowService toolWindowService;
        private readonly IGotoManager gotoManager;
        private readonly IEditorService editorService;
        private readonly ISettingsService settingsService;
        private readonly IThemeManager themeManager;
        /// <summary>
        /// Created once in the constructor and cleared each time a search starts.
        /// </summary>
        private readonly UnderliningGroup hiddenDeclarationGroup;
        private readonly IUnderliningsManager underliningsManager;
        /// <summary>
        /// Set only when GetToolWindow builds the window content, so it stays null if the content
        /// already existed, and Dispose then does nothing.
        /// </summary>
        private FindResultsToolWindowViewModel findUsagesViewModel;

        public FindResultsToolWindowHelper(IApplicationService applicationService, IApplicationStateService applicationStateService, 
            IToolWindowService toolWindowService, IGotoManager gotoManager, IEditorService editorService, IUnderliningsManager underliningsManager,
            ISettingsService settingsService, IThemeManager themeManager)
        {
            this.underliningsManager = underliningsManager;
            this.settingsService = settingsService;
            this.applicationService = applicationService;
            this.applicationStateService = applicationStateService;
            this.toolWindowService = toolWindowService;
            this.gotoManager = gotoManager;
            this.editorService = editorService;
            this.themeManager = themeManager;
            hiddenDeclarationGroup = underliningsManager.AddUnderliningGroup();
        }

        /// <summary>
        /// A refresh clears and reuses the selected tab. Otherwise a new tab is made, and it is
        /// added at once only when the window is visible; if not, AddResults adds it when the first
        /// unfinished batch arrives.
        /// </summary>
        public void StartSearch(string title, string tabTitle, Action refreshSearchAction, SourceEntity declaration, bool isRefresh)
        {
            try
            {
                var toolWindow = GetToolWindow();
                if (toolWindow == null)
                {
                    return;
                }

                var findUsagesToolWindowView = (FindResultsToolWindowView)toolWindow.Content;
                // This local takes the model from the view, not from the field of the same name.
                var findUsagesViewModel = findUsagesToolWindowView.Model;
                if (isRefresh)
                {
                    // A refresh needs a selected tab; if there is none, the exception is caught
                    // and logged below.
                    findUsagesViewModel.SelectedTab.ClearResults();
                    findUsagesViewModel.TabViewModelToAddResults = findUsagesViewModel.SelectedTab;
                }
                else
                {
                    var tabViewModel = CreateNewTabViewModel(findUsagesViewModel, declaration, title, tabTitle);
                    if(toolWindow.Visible)
                        findUsagesViewModel.AddNewResultsTab(tabViewModel);
                    findUsagesViewModel.TabViewModelToAddResults = tabViewModel;
                }

                underliningsManager.ClearAllUnderlininigs(hiddenDeclarationGroup);

                // Both branches leave RefreshCommandAction equal to refreshSearchAction, so a null
                // argument clears any action left by an earlier search.
                if (refreshSearchAction != null)
                {
                    findUsagesViewModel.TabViewModelToAddResults.RefreshCommandAction = refreshSearchAction;
                }
                else
                {
                    findUsagesViewModel.TabViewModelToAddResults.RefreshCommandAction = null;
                }
                findUsagesToolWindowView.FocusItemsContainer();
            }
            catch (Exception ex)
            {
                Common.Logger.LogException(ex);
            }
        }

        public void AddResults(IEnumerable<SourceEntity> searchResult, bool isSearchFinished)
        {
            try
            {
                var toolWindow = GetToolWindow();
                if (toolWindow == null)
                {
                    return;
                }

                var findResultsToolWindowView = (FindResultsToolWindowView)toolWindow.Content;
                // ToList reads the results only once, so the tagging loop and the tab's Add work
                // on the same objects.
                var entities = searchResult.Cast<SourceEntity>().ToList();

                // only if the access is not explicitly set tag the result as a reference
                foreach (var entity in entities)
                {
                    var lineContentSourceEntity = entity as LineContentSourceEntity;
                    // The test needs every ExactAccess bit to be set. An entity missing any of
                    // them gets ReferenceAccess added, and its other flags are kept.
                    if (lineContentSourceEntity != null && (lineContentSourceEntity.AccessType & LineContentAccessType.ExactAccess) != LineContentAccessType.ExactAccess)
                    {
                        lineContentSourceEntity.AccessType |= LineContentAccessType.ReferenceAccess;
                    }
                }

                // This adds a tab that was held back while the window was hidden, but only for a
                // batch that is not final; a final batch alone does not add it.
                if (!findResultsToolWindowView.Model.TabViewModels
                        .Contains(findResultsToolWindowView.Model.TabViewModelToAddResults)
                    && !isSearchFinished)
                {
                    findResultsToolWindowView.Model.AddNewResultsTab(findResultsToolWindowView.Model.TabViewModelToAddResults);
                }
                // If no target tab has been set, the batch is dropped.
                if(findResultsToolWindowView.Model.TabViewModelToAddResults !=null)
                    findResultsToolWindowView.Model.TabViewModelToAddResults.Add(entities, isSearchFinished);
            }
            catch (Exception ex)
            {
                Common.Logger.LogException(ex);
            }
        }

        public void ShowWindow()
        {
            try
            {
                var toolWindow = GetToolWindow();
                if (toolWindow != null)
                {
                    toolWindow.Show();
                }
            }
            catch (Exception ex)
            {
                Common.Logger.LogException(ex);
            }
        }

        private IToolWindow GetToolWindow()
        {
            // The service may return null, and every caller then gives up quietly.
            IToolWindow toolWindow = toolWindowService.GetToolWindow(ToolWindowInfo.FindUsagesInfo);
            // Content is null only on the first fetch, so the view and view model are built once
            // and kept for later calls.
            if (toolWindow != null && toolWindow.Content == null)
            {
                var findUsagesToolWindowView = new FindResultsToolWindowView();
                findUsagesViewModel = new FindResultsToolWindowViewModel(applicationService.TextEditorFontFamily, applicationService.TextEditorFontSize, settingsService);
                findUsagesToolWindowView.Model = findUsagesViewModel;
                toolWindow.Content = findUsagesToolWindowView;
                toolWindow.Icon = UserInterface.Icons.JustCodeIcons.LoadIcon("findUsages.png");
                toolWindow.Caption = "Find Results";
                // Keeps the window caption the same as the view model's Caption whenever it
                // changes.
                findUsagesViewModel.CaptionChanged += (sender, e) => toolWindow.Caption = findUsagesViewModel.Caption;
            }

            return toolWindow;
        }

        private FindResultsTabViewModel CreateNewTabViewModel(FindResultsToolWindowViewModel viewModel, SourceEntity declaration, String title, String tabTitle)
        {
            // GotoAction is passed in as the tab's navigation callback, so choosing a result comes
            // back to this class to move the editor.
            return new FindResultsTabViewModel(GotoAction, viewModel, applicationStateService, editorService, themeManager)
            {
                Declaration = declaration,
                Title = title,
                TabTitle = tabTitle
            };
        }

        private void GotoAction(SourceEntity entity, bool keepFocus)
        {
            if (entity == null)
            {
                return;
            }
           
            // Opens the entity's file at its identifier span. With keepFocus set, the tool window
            // is shown again afterwards.
            gotoManager.Goto(entity.Filepath, entity.IdentifierSpan);
            if (keepFocus)
            {
                // Fetches the window from the service directly, so no content is built here.
                var toolWindow = toolWindowService.GetToolWindow(ToolWindowInfo.FindUsagesInfo);
                if (toolWindow != null)
                    toolWindow.Show();
            }
        }

        /// <summary>
        /// Disposes only the view model that GetToolWindow created and stored.
        /// </summary>
        public void Dispose()
        {
            if (findUsagesViewModel != null)
            {
                findUsagesViewModel.Dispose();
            }
        }
    }
}
