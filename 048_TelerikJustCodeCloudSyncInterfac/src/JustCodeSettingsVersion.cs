/*
 * Identifies a stored add-in settings state by an add-in version string, a settings version
 * string, a flag and a timestamp. The timestamp is held as a Guid value, not a date.
 */
namespace Telerik.JustCode.CloudSync.Interface.Data
{
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    public class JustCodeSettingsVersion : IExtensibleDataObject
    {
        private ExtensionDataObject extensionData;

        [DataMember]
        public string JustCodeVersion { get; set; }
        [DataMember]
        public string SettingsVersion { get; set; }
        [DataMember]
        public Guid SettingsTimestamp { get; set; }
        [DataMember]
        public bool SyncWithJustCodeFree { get; set; }

        public ExtensionDataObject ExtensionData { get { return this.extensionData; } set { this.extensionData = value; } }
    }
}
