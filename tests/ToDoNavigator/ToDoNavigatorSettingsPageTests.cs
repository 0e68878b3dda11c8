using System;
using System.IO;
using System.Linq;
using Telerik.JustCode.CodeNavigation.Options;
using Telerik.JustCode.Settings;
using Telerik.JustCode.UserInterface.Configuration;
using Telerik.JustCode.UserInterface.Configuration.UI;
using Tests.Options;
using Xunit;

namespace Tests.ToDoNavigator
{
    /// <summary>
    /// The to-do navigator's options page, editing the patterns in the options dialog.
    /// </summary>
    [Collection("JustCodeConfig")]
    public class ToDoNavigatorSettingsPageTests : IDisposable
    {
        readonly string folder = Path.Combine(Path.GetTempPath(), "todo-page-" + Guid.NewGuid().ToString("N"));
        readonly ISettingsService settingsService;

        public ToDoNavigatorSettingsPageTests()
        {
            // One service instance is shared by the dialog and the later reads, so both see the
            // same folder.
            settingsService = ConfigurationDialogTests.CreateSettingsService(folder);
        }

        public void Dispose()
        {
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }

        [Fact]
        public void NewClonedAndDeletedPatternsAreSavedWithTheDialogUnderNamesNotYetTaken()
        {
            var dialog = new ConfigurationDialog(new ConfigurationDialogTests.Services(settingsService));
            var page = new ToDoNavigatorSettingsViewModel(dialog);
            int defaults = page.ToDoItemPatterns.Count;
            // Nothing is selected at first, so delete is disabled.
            Assert.False(page.DeleteCommand.CanExecute(null));

            page.CreateNewCommand.Execute(null);
            page.CreateNewCommand.Execute(null);
            Assert.Equal("New ToDo1", page.SelectedItem.Name);
            Assert.True(dialog.HasModifiedSettings);

            page.SelectedItem.RegexPattern = "REVIEW";
            page.CloneCommand.Execute(null);
            Assert.Equal("New New ToDo1", page.SelectedItem.Name);
            Assert.Equal("REVIEW", page.SelectedItem.RegexPattern);

            page.SelectedItem = page.ToDoItemPatterns.First(p => p.Name == "New ToDo");
            // Deleting the first new pattern leaves defaults + 2, with the new ones appended after
            // the defaults in creation order.
            page.DeleteCommand.Execute(null);
            dialog.SaveSettings(AfterSaveAction.None);

            var saved = settingsService.GetUserSettings().GetSettingObject<ToDoItemPatternSettings>().ToDoItemPatterns.Value;
            Assert.Equal(defaults + 2, saved.Count);
            Assert.Equal(new[] { "New ToDo1", "New New ToDo1" }, saved.Skip(defaults).Select(p => p.Name));
            Assert.All(saved.Skip(defaults), p => Assert.Equal("REVIEW", p.RegexPattern));
        }

        [Fact]
        public void AnEmptyListOfPatternsIsReadBackEmpty()
        {
            var dialog = new ConfigurationDialog(new ConfigurationDialogTests.Services(settingsService));
            var page = new ToDoNavigatorSettingsViewModel(dialog);
            // Each pass selects the first remaining pattern and deletes it, until the list is
            // empty.
            while (page.ToDoItemPatterns.Count > 0)
            {
                page.SelectedItem = page.ToDoItemPatterns.First();
                page.DeleteCommand.Execute(null);
            }
            dialog.SaveSettings(AfterSaveAction.None);

            // Read through a new service, so the empty list must come back from storage and not be
            // replaced by defaults.
            var saved = ConfigurationDialogTests.CreateSettingsService(folder).GetUserSettings().GetSettingObject<ToDoItemPatternSettings>();
            Assert.Empty(saved.ToDoItemPatterns.Value);
        }
    }
}
