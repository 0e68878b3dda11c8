/*
 * Defines the result codes, option enums and context interfaces passed to the sync, get-backup and
 * delete operations. Every context extends ICloudLoginContext, so each operation can ask its
 * caller for credentials, and each context also carries a settings type, an IsCanceled flag and a
 * Cancel method.
 */
using System;
using System.Net;

namespace Telerik.JustCode.CloudSync
{
    /// <summary>
    /// None is the zero value, so an unset result reads as None, which SyncUIHelper maps to empty
    /// text and to failure.
    /// </summary>
    public enum CloudSyncResult
    {
        None,
        Failed,
        LogonFailed,
        SettingsNotFound,
        BackupSettingsDownloaded,
        LocalJustCodeVersionTooOld,
        LocalVsVersionTooOld,
        JustCodeSettingsSavedToCloud,
        JustCodeCloudSettingsSaved,
        VisualStudioCloudSettingsSaved,
        VisualStudioSettingsSavedToCloud,
        JustCodeCloudSettingsSavedInMemory,
        VisualStudioCloudSettingsSavedInMemory,
        BackupSettingsWithSameNameExist,
        Deleted,
        Canceled,
        NotNeeded,
        AccountNotFound
    }

    /// <summary>
    /// Canceled is the zero value, so a default ConflictResolution means cancel rather than picking
    /// a side.
    /// </summary>
    public enum ConflictResolution
    {
        Canceled,
        UseLocal,
        UseRemote,
    }

    public interface ICloudLoginContext
    {
        /// <summary>
        /// The previous logon result is nullable, so a first attempt can pass null and a retry can
        /// pass the earlier outcome.
        /// </summary>
        NetworkCredential GetUserCredentials(Interface.Data.OperationResult? previousLogonResult);
    }

    public interface IGetBackupContext : ICloudLoginContext
    {
        SettingsType SettingsType { get; }

        bool IsCanceled { get; }

        void Cancel();
    }

    public interface IDeleteBackupContext : ICloudLoginContext
    {
        SettingsType SettingsType { get; }

        bool IsCanceled { get; }

        Interface.Data.IBackupSettings BackupSettingsToUse { get; }

        void Cancel();
    }

    public interface ISyncContext : ICloudLoginContext
    {
        SyncAction SyncAction { get; }

        SettingsType SettingsType { get; }

        Interface.Data.IBackupSettings BackupSettingsToUse { get; }

        object SelectedSettingsForUpload { get; }

        bool OverwriteSettingsFile { get; }

        bool IsCanceled { get; }

        Version GetJustCodeVersion();

        ConflictResolution GetConflictResolution();

        void Cancel();
    }

    public enum SettingsType
    {
        JustCode,
        VisualStudio,
        All,
    }

    public enum SyncAction
    {
        Automatic,
        Download,
        Upload,
        /// <summary>
        /// Auto shares Automatic's value, so a switch cannot list both as separate case labels.
        /// </summary>
        Auto = Automatic
    }
}
