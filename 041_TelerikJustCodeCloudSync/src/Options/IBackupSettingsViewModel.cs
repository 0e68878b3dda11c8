/*
 * Exposes a read-only view of one backup-settings entry: its name, the settings themselves, and
 * new or modified flags.
 */
using Telerik.JustCode.CloudSync.Interface.Data;
using Telerik.JustCode.Common;

namespace Telerik.JustCode.CloudSync.Options
{
    internal interface IBackupSettingsViewModel
    {
        bool IsNew { get; }

        bool IsModified { get; }

        string Name { get; }

        IBackupSettings BackupSettings { get; }
    }
}
