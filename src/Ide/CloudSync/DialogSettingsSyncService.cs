using System.ComponentModel.Composition;

namespace Telerik.JustCode.CloudSync
{
    /// <summary>
    /// The settings sync service of the IDE side: before a sync it asks the user to accept the terms of
    /// service in the terms dialog (once, and only while no accepted answer is stored), where the engine
    /// side only reads the stored answer. The application core composes it in place of the engine side's.
    /// </summary>
    [Export(typeof(ISettingsSyncService))]
    [PartMetadata("JustCodeCreationTimeMetadata", 1)]
    public class DialogSettingsSyncService : SettingsSyncService
    {
        protected override bool EnsurePrivacyPolicyConfirmed()
        {
            return ThreadSyncronizedCloudSyncPolicyManager.EnsurePrivacyPolicyConfirmed(this.ApplicationService, this.ApplicationStateService);
        }
    }
}
