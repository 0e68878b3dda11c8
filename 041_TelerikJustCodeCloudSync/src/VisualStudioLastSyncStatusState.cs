/*
 * Keeps, for each IDE major version, the result of the last settings sync, when that sync happened
 * and the settings timestamp Guid that was last synced. It is exported through MEF as an
 * application state object, so the state service can find it and persist it. All three
 * dictionaries use the same major-version integer as key, but nothing here keeps them in step, so
 * callers must add to each one. Each getter creates an empty dictionary on first read, so readers
 * never get null, even when the setter was never called or was given null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.Composition;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.CloudSync
{
    /// <summary>
    /// Holds visual studio's last sync's results
    /// Dictionary with visual studio's major version to CloudSyncResult
    /// Dictionary with visual studio's major version to DateTimeOffset ( the date of the sync )
    /// </summary>
    [Export(typeof(IApplicationStateObject))]
    public class VisualStudioLastSyncStatusState : ApplicationStateObject, IStandardDiffMergeStrategy
    {
        /// <summary>
        /// The backing fields are kept out of serialization, so only the public properties below
        /// carry the data.
        /// </summary>
        [IgnoreDataMember]
        private Dictionary<int, CloudSyncResult> vsVersionToVsSettingsSyncResult;

        [IgnoreDataMember]
        private Dictionary<int, DateTimeOffset> vsVersionToVsSyncOccurenceDate;

        [IgnoreDataMember]
        private Dictionary<int, Guid> vsVersionToLastSyncedVsSettingsTimestamp;

        /// <summary>
        /// EmitDefaultValue = true writes the member even when it holds its default; because the
        /// getter never returns null, an empty map is written rather than left out.
        /// </summary>
        [DataMember(EmitDefaultValue = true)]
        public Dictionary<int, CloudSyncResult> VsVersionToVsSettingsSyncResult
        {
            get
            {
                if ( this.vsVersionToVsSettingsSyncResult == null )
                    this.vsVersionToVsSettingsSyncResult = new Dictionary<int, CloudSyncResult>();
                return this.vsVersionToVsSettingsSyncResult;
            }
            set { this.vsVersionToVsSettingsSyncResult = value; }
        }

        [DataMember(EmitDefaultValue = true)]
        public Dictionary<int, DateTimeOffset> VsVersionToVsSyncOccurenceDate
        {
            get
            {
                if ( this.vsVersionToVsSyncOccurenceDate == null )
                    this.vsVersionToVsSyncOccurenceDate = new Dictionary<int, DateTimeOffset>();
                return this.vsVersionToVsSyncOccurenceDate;
            }
            set { this.vsVersionToVsSyncOccurenceDate = value; }
        }

        /// <summary>
        /// Uses the same major-version key as the two maps above; the value is the Guid of the
        /// settings snapshot that was last synced for that version.
        /// </summary>
        [DataMember(EmitDefaultValue = true)]
        public Dictionary<int, Guid> VsVersionToLastSyncedVsSettingsTimestamp
        {
            get
            {
                if ( this.vsVersionToLastSyncedVsSettingsTimestamp == null )
                    this.vsVersionToLastSyncedVsSettingsTimestamp = new Dictionary<int, Guid>();
                return this.vsVersionToLastSyncedVsSettingsTimestamp;
            }
            set { this.vsVersionToLastSyncedVsSettingsTimestamp = value; }
        }
    }
}
