/*
 * Turns a CloudSyncResult into user-facing status text and classifies it as success or failure.
 * Both methods are plain switches over the enum, so a new enum member needs a case in each.
 * Without one, it falls to the default, which gives empty text and counts as unsuccessful.
 */
using System.Linq;

namespace Telerik.JustCode.CloudSync.UI
{
    public static class SyncUIHelper
    {
        /// <summary>
        /// Passes no friendly name, so Visual Studio results get the generic wording.
        /// </summary>
        public static string GetSyncStatusText(CloudSyncResult syncResult)
        {
            return GetSyncStatusText(syncResult, null);
        }

        /// <summary>
        /// Only the three Visual Studio results use vsFriendlyName, and every other case ignores
        /// it.
        /// </summary>
        public static string GetSyncStatusText(CloudSyncResult syncResult, string vsFriendlyName)
        {
            switch (syncResult)
            {
                case CloudSyncResult.Failed:
                    return "Sync Failed";

                case CloudSyncResult.LogonFailed:
                    return "Logon failed";

                case CloudSyncResult.SettingsNotFound:
                    return "Settings not found";

                case CloudSyncResult.LocalJustCodeVersionTooOld:
                    return "Cannot import settings from a newer JustCode version";

                case CloudSyncResult.LocalVsVersionTooOld:
                    return "Cannot import settings from a newer VS version";

                // All three JustCode save variants share one message.
                case CloudSyncResult.JustCodeSettingsSavedToCloud:
                case CloudSyncResult.JustCodeCloudSettingsSaved:
                case CloudSyncResult.JustCodeCloudSettingsSavedInMemory:
                    return "JustCode settings synced";

                case CloudSyncResult.VisualStudioCloudSettingsSaved:
                case CloudSyncResult.VisualStudioSettingsSavedToCloud:
                case CloudSyncResult.VisualStudioCloudSettingsSavedInMemory:
                    // Example: "VS Pro" yields "VS Pro settings synced", while null or empty falls
                    // back to the generic Visual Studio text.
                    string result = null;
                    if (!string.IsNullOrEmpty(vsFriendlyName))
                    {
                        result = string.Format("{0} settings synced", vsFriendlyName);
                    }
                    else
                    {
                        result = "Visual Studio settings synced";
                    }
                    return result;

                case CloudSyncResult.BackupSettingsWithSameNameExist:
                    return "Backup settings with same name already exist";

                case CloudSyncResult.Deleted:
                    return "Backup settings deleted";

                case CloudSyncResult.Canceled:
                    return "Sync canceled";

                case CloudSyncResult.NotNeeded:
                    return "Settings already synced";

                // None, BackupSettingsDownloaded and AccountNotFound reach here and return an
                // empty string, so they produce no visible status text.
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Counts the six save results plus Deleted and NotNeeded as successes.
        /// </summary>
        public static bool IsSuccessfull(CloudSyncResult syncResult)
        {
            switch (syncResult)
            {
                case CloudSyncResult.JustCodeSettingsSavedToCloud:
                case CloudSyncResult.JustCodeCloudSettingsSaved:
                case CloudSyncResult.VisualStudioCloudSettingsSaved:
                case CloudSyncResult.VisualStudioSettingsSavedToCloud:
                case CloudSyncResult.JustCodeCloudSettingsSavedInMemory:
                case CloudSyncResult.VisualStudioCloudSettingsSavedInMemory:
                case CloudSyncResult.Deleted:
                case CloudSyncResult.NotNeeded:
                    return true;

                case CloudSyncResult.LogonFailed:
                case CloudSyncResult.Failed:
                case CloudSyncResult.SettingsNotFound:
                case CloudSyncResult.LocalJustCodeVersionTooOld:
                case CloudSyncResult.LocalVsVersionTooOld:
                case CloudSyncResult.BackupSettingsWithSameNameExist:
                case CloudSyncResult.Canceled:
                case CloudSyncResult.None:
                // BackupSettingsDownloaded and AccountNotFound are not listed, so they fall
                // through here and report as unsuccessful.
                default:
                    return false;
            }
        }
    }
}
