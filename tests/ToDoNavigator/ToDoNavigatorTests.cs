/*
 * Checks the to-do navigator's pattern filter. Filters holds an "All" entry at index 0 followed by
 * one entry per pattern, and ItemFilters holds just the per-pattern entries. Configure takes the
 * patterns and their checked state from the application state service. The "All" entry and
 * SelectedItemsText follow whichever items are checked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using Telerik.JustCode.CodeNavigation.Data;
using Telerik.JustCode.CodeNavigation.UI;
using Telerik.JustCode.Common;
using Telerik.JustCode.CommonSettings;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.Settings;
using Xunit;

namespace Tests.ToDoNavigator
{
    /// <summary>
    /// The to-do navigator's filter of patterns.
    /// </summary>
    [Collection("JustCodeConfig")]
    public class ToDoNavigatorTests : IDisposable
    {
        readonly string folder = Path.Combine(Path.GetTempPath(), "todo-" + Guid.NewGuid().ToString("N"));
        readonly CompositionContainer container;

        public ToDoNavigatorTests()
        {
            Directory.CreateDirectory(folder);
            // The roaming directory is process-wide, and it is set before the container composes
            // the state service so that state goes to this folder.
            JustCodeConfig.JustCodeRoamingUserDirectory = folder;
            container = new CompositionContainer(new AssemblyCatalog(typeof(SettingsService).Assembly));
        }

        public void Dispose()
        {
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }

        [Fact]
        public void UncheckedPatternsAreRememberedAndTheAllEntryFollowsThePatterns()
        {
            var patterns = ToDoItemPattern.GetDefaultPatterns().Take(3).ToList();
            var stateService = container.GetExportedValue<IApplicationStateService>();
            // Stores the second pattern as unchecked before Configure reads the state.
            stateService.Get<ApplicationState>().ToDoNavigatorDialogState.PatternsToChecked[patterns[1].Name] = false;
            var filters = new PatternsFilterItemsViewModel();
            int changes = 0;
            filters.SelectedItemsChanged += (sender, e) => changes++;

            filters.Configure(patterns, stateService);

            // Two of three patterns checked makes "All" null (partly selected).
            Assert.Equal(new bool?[] { null, true, false, true }, filters.Filters.Select(f => f.IsSelected));
            Assert.Equal(patterns[0].Name + ", " + patterns[2].Name, filters.SelectedItemsText);
            // Configure itself raises no SelectedItemsChanged.
            Assert.Equal(0, changes);

            // Checking the one unchecked pattern checks all three, so "All" becomes true and the
            // text reads "<All>".
            filters.ItemFilters[1].IsSelected = true;
            Assert.True(filters.Filters[0].IsSelected);
            Assert.Equal("<All>", filters.SelectedItemsText);

            // Unchecking "All" clears every pattern.
            filters.Filters[0].IsSelected = false;
            Assert.Equal(new bool?[] { false, false, false, false }, filters.Filters.Select(f => f.IsSelected));
            Assert.Equal("<None>", filters.SelectedItemsText);

            // One pattern of three checked makes "All" null again.
            filters.ItemFilters[2].IsSelected = true;
            Assert.Null(filters.Filters[0].IsSelected);
            Assert.Equal(patterns[2].Name, filters.SelectedItemsText);
        }
    }
}
