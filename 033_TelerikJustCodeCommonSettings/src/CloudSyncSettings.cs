/*
 * Holds two user-level cloud sync switches, both starting as false, and exports the class through
 * MEF as an IUserSettingsObject so the settings system can find it; both options share the
 * CloudSyncSettings UI metadata key.
 */
using System.ComponentModel.Composition;
using System.Runtime.Serialization;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.Options;

namespace Telerik.JustCode.CommonSettings
{
    /// <summary>
    /// Represents the settings for syncicng with the cloud.
    /// </summary>
    [DataContract]
    [Export(typeof(IUserSettingsObject))]
    public class CloudSyncSettings : IUserSettingsObject
    {
        [DataMember]
        [Settings.UI.OptionUIMetadata("CloudSyncSettings")]
        public BoolSettingsOption EnableAutomaticSync = false;

        [DataMember]
        [Settings.UI.OptionUIMetadata("CloudSyncSettings")]
        public BoolSettingsOption EnableVSSettingsAutomaticDownload = false;
    }
}
