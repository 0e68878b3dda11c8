/*
 * Carries the outcome of one sync run: the sync status, any downloaded settings, whether a backup
 * was used, and further downloaded data that callers assign after construction. The constructors
 * chain down to the three-argument one, so the parameterless form gives status None, no downloaded
 * settings and no backup.
 */
using Telerik.JustCode.Services;
using Telerik.JustCode.Settings;
using System;
namespace Telerik.JustCode.CloudSync
{
    public class SyncOperationResult
    {
        public CloudSyncResult CloudSyncResult { get; set; }
        public IUserSettings DownloadedSettingsInMemory { get; set; }
        public bool IsBackupUsed { get; set; }
        /// <summary>
        /// No constructor fills this, the timestamp or the error information, so they stay null or
        /// Guid.Empty unless assigned.
        /// </summary>
        public IVsSettingsTree DownloadedVsSettings { get; set; }
        public Guid DownloadedVsSettingsTimeStamp { get; set; }
        public ISettingsImportExportInformation SettingsErrorInformation { get; set; }

        public SyncOperationResult(CloudSyncResult cloudSyncResult,
            IUserSettings downloadedSettingsInMemory, bool isBackupUsed)
        {
            CloudSyncResult = cloudSyncResult;
            DownloadedSettingsInMemory = downloadedSettingsInMemory;
            IsBackupUsed = isBackupUsed;
        }

        public SyncOperationResult(CloudSyncResult cloudSyncResult, IUserSettings downloadedSettingsInMemory)
            : this(cloudSyncResult, downloadedSettingsInMemory, false)
        {
        }

        public SyncOperationResult(CloudSyncResult cloudSyncResult)
            : this(cloudSyncResult, null)
        {
        }

        public SyncOperationResult() : this(CloudSyncResult.None)
        {
        }
    }
}
