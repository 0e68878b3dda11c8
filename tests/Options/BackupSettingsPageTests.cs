/*
 * Builds a configuration dialog over a settings service kept in a temporary folder, then checks
 * how the cloud backup page validates a new backup. Validation is read through IDataErrorInfo and
 * through whether CreateBackupCommand can run. A name of 65 characters is refused and one of 64 is
 * accepted. Filling the page with 64 stored backups then blocks creation and sets the tooltip.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Telerik.JustCode.CloudSync;
using Telerik.JustCode.CloudSync.Interface.Data;
using Telerik.JustCode.CloudSync.Options;
using Telerik.JustCode.UserInterface.Configuration;
using Xunit;

namespace Tests.Options
{
    /// <summary>
    /// The cloud backups page's view model of the product's settings, as the page validates a new backup.
    /// </summary>
    [Collection("JustCodeConfig")]
    public class BackupSettingsPageTests : IDisposable
    {
        readonly string folder = Path.Combine(Path.GetTempPath(), "backups-page-" + Guid.NewGuid().ToString("N"));
        readonly ConfigurationDialog dialog;

        public BackupSettingsPageTests()
        {
            dialog = new ConfigurationDialog(new ConfigurationDialogTests.Services(ConfigurationDialogTests.CreateSettingsService(folder)));
        }

        public void Dispose()
        {
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }

        [Fact]
        public void ANewBackupNeedsANameOfAtMost64CharactersAndRoomBelow64Backups()
        {
            // The page's other dependencies are passed as null, since only naming and the backup
            // limit are checked.
            var page = new JustCodeBackupSettingsSyncViewModel(dialog, null, null, null, null);
            var validation = (IDataErrorInfo)page;

            // 65 characters is one over the limit.
            page.NewBackupName = new string('b', 65);
            Assert.Equal("Settings name cannot be longer than 64 symbols", validation["NewBackupName"]);
            Assert.False(page.CreateBackupCommand.CanExecute(null));

            page.NewBackupName = new string('b', 64);
            // A null error message means the name is valid.
            Assert.Null(validation["NewBackupName"]);
            Assert.True(page.CreateBackupCommand.CanExecute(null));

            // 64 stored backups, with ids 1 to 64, reach the limit, so even a valid name can no
            // longer be created.
            var stored = Enumerable.Range(1, 64).Select(i => new JustCodeBackupSettings(i, "Backup " + i)).ToList();
            page.PopulateBackupSettingsCollection(new GetBackupSettingsOperationResult(CloudSyncResult.BackupSettingsDownloaded, stored));

            Assert.False(page.CreateBackupCommand.CanExecute(null));
            Assert.Equal("Backup maximum reached", page.CreateOverwriteBackupToolTip);
        }
    }
}
