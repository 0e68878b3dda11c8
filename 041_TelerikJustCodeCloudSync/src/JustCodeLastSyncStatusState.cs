/*
 * Holds the last sync state for the add-in's own settings as single values rather than per-version
 * maps: the result, when it happened, the settings timestamp Guid and the settings version. The
 * DataContract and DataMember names fix the stored names, so renaming the class or its properties
 * does not change the persisted form.
 */
using System;
using System.ComponentModel.Composition;
using System.Runtime.Serialization;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.CloudSync
{
    /// <summary>
    /// Holds JustCode's last sync's results
    /// CloudSyncResult
    /// DateTimeOffset ( the date of the sync )
    /// </summary>
    [Export( typeof( IApplicationStateObject ) )]
    [DataContract( Name = "LastSyncStatusState" )]
    public class JustCodeLastSyncStatusState : ApplicationStateObject
    {
        [DataMember( Name = "SyncResult" )]
        public CloudSyncResult JCSettingsSyncResult { get; set; }

        [DataMember( Name = "OccurenceDate" )]
        public DateTimeOffset JcSyncOccurenceDate { get; set; }

        [DataMember(Name = "LastSyncedSettingsTimestamp")]
        public Guid LastSyncedJCSettingsTimestamp { get; set; }

        [DataMember(Name = "LastSyncedSettingsVersion")]
        public Version LastSyncedJCSettingsVersion { get; set; }
    }
}
