/*
 * Declares the contract for syncing settings, fetching backup settings and deleting backups, each
 * driven by a caller-supplied context.
 */
namespace Telerik.JustCode.CloudSync
{
    public interface ISettingsSyncService
    {
        SyncOperationResult SyncSettings(ISyncContext syncContext);

        GetBackupSettingsOperationResult GetBackupSettings(IGetBackupContext getBackupContext);

        CloudSyncResult DeleteBackupSettings(IDeleteBackupContext deleteContext);
    }
}
