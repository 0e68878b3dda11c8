/*
 * Keeps a per-file cache of the to-do entities reported by analysis and pushes only the
 * differences into the shared navigator view model, which is what the tool window displays.
 * Solution events drop cached files together with their items, and settings changes keep the
 * pattern filters in step with the configured patterns. Initialize must run before any data or
 * event arrives, because every handler uses the view model it builds. The tool window content is
 * created only when the window is shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using Telerik.JustCode.CodeNavigation.Data;
using Telerik.JustCode.CodeNavigation.Options;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.CommonSettings;
using Telerik.JustCode.Services;
using Telerik.JustCode.Services.Theme;
using Telerik.JustCode.Settings;
using Telerik.JustCode.UserInterface;
using Telerik.JustCode.UserInterface.Events;
using Telerik.JustCode.UserInterface.Goto;
using Telerik.JustCode.UserInterface.SolutionActions;

namespace Telerik.JustCode.CodeNavigation.UI
{
    [Export(typeof(ToDoNavigatorUI))]
    [PartMetadata("JustCodeCreationTimeMetadata", JustCodeCreationTime.AfterLoadingPackageSettings)]
    [Export(typeof(IUIModule))]
    public class ToDoNavigatorUI : IUIModule, IEngineDataHandler<ToDoAnalysisData>, IDisposable
    {
        #region Imports

        [Import]
        public IGotoManager GoToManager { get; set; }

        [Import]
        public IToolWindowService ToolWindowService { get; set; }

        [Import]
        public ICodeMarkerService CodeMarkerService { get; set; }

        [Import]
        public ISettingsService SettingsService { get; set; }

        [Import]
        public ISolutionService SolutionService { get; set; }

        [Import]
        public IApplicationService ApplicationService { get; set; }

        [Import]
        public IApplicationStateService ApplicationStateService { get; set; }

        [Import]
        public IEditorService EditorService { get; set; }

        [Import]
        public IThemeManager ThemeManager { get; set; }

        #endregion Imports

        #region Members

        private IToolWindow toolWindow;
        private ToDoNavigatorViewModel toDoNavigatorViewModel;
        /// <summary>
        /// Per-file record of what has been sent to the view model, so later removals can hand back
        /// exactly those entities.
        /// </summary>
        private Dictionary<FilePath, HashSet<ToDoSourceEntity>> sourceEntities;

        #endregion Members

        #region Properties

        /// <summary>
        /// Created on first access, so callers never see null.
        /// </summary>
        public Dictionary<FilePath, HashSet<ToDoSourceEntity>> SourceEntities
        {
            get
            {
                if (sourceEntities == null)
                {
                    sourceEntities = new Dictionary<FilePath, HashSet<ToDoSourceEntity>>();
                }
                return sourceEntities;
            }
        }

        #endregion Properties

        #region IUIModule

        /// <summary>
        /// Subscribes to solution and settings events, builds the view model from the current
        /// patterns, and reopens the window if it was visible when last closed.
        /// </summary>
        public void Initialize()
        {
            SolutionService.SolutionClosed += SolutionService_SolutionClosed;
            SolutionService.SolutionModified += SolutionService_SolutionModified;
            SettingsService.SettingsChanged += ConfigurationServiceConfigurationChanged;

            // The view model's second (bool) argument is ignored; navigation always goes to the
            // entity's file and identifier span.
            Action<SourceEntity, bool> gotoFunc = (entity, _) => GoToManager.Goto(entity.Filepath, entity.IdentifierSpan);

            var patternSettings = SettingsService.Get<ToDoItemPatternSettings>();

            toDoNavigatorViewModel = new ToDoNavigatorViewModel(
                gotoFunc,
                patternSettings.ToDoItemPatterns.Value,
                ApplicationStateService,
                EditorService,
                ThemeManager);

            var isVisible = ToolWindowService.GetLastVisibleState(ToolWindowInfo.ToDoNavigator.ID);
            if (isVisible)
            {
                ShowToDoNavigatorWindow();
            }
        }

        #endregion IUIModule

        #region Handle data

        /// <summary>
        /// Diffs the new report against the cache for the file and updates the view model with only
        /// the changes. For example, if the cache holds {A,B} and the report has {B,C}, then A goes
        /// to toRemove and C to toShow, leaving the cache as {B,C}. Set membership relies on the
        /// entity type's equality.
        /// </summary>
        public void HandleData(ToDoAnalysisData data, Action<IContinuableEngineData> continueInEngine)
        {
            if (data.ToDoEntities.Count > 0)
            {
                if (!SourceEntities.ContainsKey(data.FilePath))
                {
                    SourceEntities[data.FilePath] = new HashSet<ToDoSourceEntity>();
                }

                // Entities in ignored files or projects are dropped here, so they are removed like
                // vanished items. If all of them are ignored, every cached item goes but an empty
                // entry stays for the file.
                var entities = new HashSet<ToDoSourceEntity>(data.ToDoEntities.Where(x => !CodeMarkerService.IsFileIgnored(x.Filepath.Path)
                            && !CodeMarkerService.IsProjectIgnored(x.Project)));

                var toRemove = new List<ToDoSourceEntity>();
                var toShow = new List<ToDoSourceEntity>();

                // Cached items missing from the new report are no longer present.
                foreach (var item in SourceEntities[data.FilePath])
                {
                    if (!entities.Contains(item))
                    {
                        toRemove.Add(item);
                    }
                }

                // Reported items not yet cached are new.
                foreach (var item in entities)
                {
                    if (!SourceEntities[data.FilePath].Contains(item))
                    {
                        toShow.Add(item);
                    }
                }

                if (toRemove.Count > 0)
                {
                    toRemove.ForEach(x => SourceEntities[data.FilePath].Remove(x));

                    toDoNavigatorViewModel.Remove(toRemove);
                }

                if (toShow.Count > 0)
                {
                    toShow.ForEach(x => SourceEntities[data.FilePath].Add(x));

                    toDoNavigatorViewModel.Add(toShow);
                }
            }
            else if (SourceEntities.ContainsKey(data.FilePath) && SourceEntities[data.FilePath].Count > 0)
            {
                // An empty report clears the file's items from the view and drops its cache entry;
                // files never cached are skipped.
                toDoNavigatorViewModel.Remove(SourceEntities[data.FilePath]);

                SourceEntities.Remove(data.FilePath);
            }
        }

        #endregion Handle data

        #region Public impl

        /// <summary>
        /// Nothing is shown when the service returns no window; each call builds a fresh view.
        /// </summary>
        public void ShowToDoNavigatorWindow()
        {
            EnsureToolWindowInitialized();

            if (toolWindow != null)
            {
                toolWindow.Show();
            }
        }

        #endregion Public impl

        #region Event handlers

        /// <summary>
        /// Each action is matched against the four types in order, and continue stops at the first
        /// match. Projects are matched by full name, renamed items by their old paths, and removed
        /// items by path. ToList copies the matches first, because removing keys while enumerating
        /// the dictionary would throw.
        /// </summary>
        private void SolutionService_SolutionModified(List<ISolutionAction> solutionActions, bool shouldReopenSolution)
        {
            foreach (var item in solutionActions)
            {
                {
                    var removedProjAct = item as ProjectRemovedAction;
                    if (removedProjAct != null)
                    {
                        var pairs = SourceEntities.Where(x => x.Key.ProjectFullName == removedProjAct.FullName).ToList();
                        RemovePairs(pairs);
                        continue;
                    }
                }

                {
                    var renamedProjAct = item as ProjectRenamedAction;
                    if (renamedProjAct != null)
                    {
                        var pairs = SourceEntities.Where(x => x.Key.ProjectFullName == renamedProjAct.FullName).ToList();
                        RemovePairs(pairs);
                        continue;
                    }
                }

                {
                    var renamedItemAct = item as ItemRenamedAction;
                    if (renamedItemAct != null)
                    {
                        var pairs = SourceEntities.Where(x => renamedItemAct.OldNames.Contains(x.Key.Path)).ToList();
                        RemovePairs(pairs);
                        continue;
                    }
                }

                {
                    var removedItemAct = item as ItemRemovedAction;
                    if (removedItemAct != null)
                    {
                        var pairs = SourceEntities.Where(x => removedItemAct.Items.Contains(x.Key.Path)).ToList();
                        RemovePairs(pairs);
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// The cache key and the view model's items are removed together, keeping the two in step.
        /// </summary>
        private void RemovePairs(List<KeyValuePair<FilePath, HashSet<ToDoSourceEntity>>> pairsToremove)
        {
            pairsToremove.ForEach(x =>
            {
                SourceEntities.Remove(x.Key);
                toDoNavigatorViewModel.Remove(x.Value);
            });
        }

        /// <summary>
        /// Closing the solution empties both the cache and the displayed results.
        /// </summary>
        private void SolutionService_SolutionClosed()
        {
            SourceEntities.Clear();

            toDoNavigatorViewModel.ClearResults();
        }

        /// <summary>
        /// Adds a filter for each configured pattern that has none, then drops pattern filters
        /// whose pattern is no longer configured. For example, with filters [P1,P2] and settings
        /// [P2,P3], P3 is added and P1 is removed; then i steps back from 0 to -1, so the next pass
        /// checks P2, which has moved to index 0.
        /// </summary>
        private void ConfigurationServiceConfigurationChanged(object sender, SettingsChangedEventArgs e)
        {
            var patternSettings = SettingsService.Get<ToDoItemPatternSettings>();

            var patternsOptions = patternSettings.ToDoItemPatterns;
            var viewModel = toDoNavigatorViewModel.PatternsFilterViewModel;
            var filters = toDoNavigatorViewModel.PatternsFilterViewModel.Filters;

            foreach (var pattern in patternsOptions.Value)
            {
                // Only PatternFilterItem entries are compared; other filter kinds are neither
                // matched nor removed.
                var filter = filters.FirstOrDefault(x => x is PatternFilterItem && ((x as PatternFilterItem)).Pattern.Equals(pattern)) as PatternFilterItem;
                if (filter == null)
                {
                    // Add new filter
                    viewModel.AddPatternFilterItem(pattern, ApplicationStateService.Get<ApplicationState>());
                }
            }

            // Remove filter if missing new settings
            for (int i = 0; i < filters.Count; i++)
            {
                var filter = filters[i] as PatternFilterItem;
                if (filter != null && !patternsOptions.Value.Contains(filter.Pattern))
                {
                    filters.Remove(filter);
                    viewModel.ItemFilters.Remove(filter);
                    // Steps back so the element shifted into slot i is not skipped.
                    i--;
                }
            }

            // Recomputes the selection after the filter list changed.
            viewModel.UpdateSelectedFilters();
        }

        #endregion Event handlers

        #region Tool window helpers

        /// <summary>
        /// Fetches the window each call and replaces its content with a new view bound to the same
        /// view model.
        /// </summary>
        private void EnsureToolWindowInitialized()
        {
            toolWindow = ToolWindowService.GetToolWindow(ToolWindowInfo.ToDoNavigator);

            if (toolWindow != null)
            {
                var view = new ToDoNavigatorView(toDoNavigatorViewModel);

                toolWindow.Content = view;
                toolWindow.Icon = UserInterface.Icons.JustCodeIcons.LoadIcon("findUsages.png");
                toolWindow.Caption = "ToDo Navigator";
            }
        }

        #endregion Tool window helpers

        #region IDisposable

        /// <summary>
        /// Unsubscribes and nulls the services, so a second call skips them; the view model is
        /// disposed again on a repeat call.
        /// </summary>
        public void Dispose()
        {
            if (toDoNavigatorViewModel != null)
            {
                toDoNavigatorViewModel.Dispose();
            }

            if (SolutionService != null)
            {
                SolutionService.SolutionClosed -= SolutionService_SolutionClosed;
                SolutionService.SolutionModified -= SolutionService_SolutionModified;
                SolutionService = null;
            }

            if (SettingsService != null)
            {
                SettingsService.SettingsChanged -= ConfigurationServiceConfigurationChanged;
                SettingsService = null;
            }
        }

        #endregion IDisposable
    }
}
