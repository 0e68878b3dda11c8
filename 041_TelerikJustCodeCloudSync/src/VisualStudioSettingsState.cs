/*
 * Records, for each IDE major version, the Guid timestamp of the settings that the last upload
 * serialized. It is an MEF-exported application state object and a DataContract with an empty
 * namespace, so the persisted member names carry no namespace. The single dictionary is created
 * lazily, so readers never get null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.Composition;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.CloudSync
{
    /// <summary>
    /// Holds visual studio's last sync's Uploading's serialization timestamp
    /// Dictionary with visual studio's major version to Guid ( the settings timestamp )
    /// </summary>
    [DataContract( Namespace = "" )]
    [Export(typeof(IApplicationStateObject))]
    public class VisualStudioSettingsState : ApplicationStateObject, IStandardDiffMergeStrategy
    {
        [IgnoreDataMember]
        private Dictionary<int, Guid> vsVersionToSettingsTimestamp;

        [DataMember(EmitDefaultValue = true)]
        public Dictionary<int, Guid> VsVersionToSettingsTimestamp
        {
            get
            {
                if ( this.vsVersionToSettingsTimestamp == null )
                    this.vsVersionToSettingsTimestamp = new Dictionary<int, Guid>();
                return this.vsVersionToSettingsTimestamp;
            }
            set { this.vsVersionToSettingsTimestamp = value; }
        }
    }
}
