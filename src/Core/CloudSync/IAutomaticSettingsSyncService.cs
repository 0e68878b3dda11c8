using System;

namespace Telerik.JustCode.CloudSync
{
    /// <summary>
    /// Runs the settings sync in the background, without the options pages.
    /// </summary>
    public interface IAutomaticSettingsSyncService
    {
        bool IsSyncInProgress { get; }

        event EventHandler SyncCompleted;

        void SyncJustCodeSettings();

        void SyncVisualStudioSettings();
    }
}
