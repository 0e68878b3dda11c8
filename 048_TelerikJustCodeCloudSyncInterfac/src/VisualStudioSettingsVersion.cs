/*
 * Identifies a stored IDE settings state by major and minor IDE version, edition and a Guid
 * timestamp. It appears in settings records, backup list entries and version replies.
 */
namespace Telerik.JustCode.CloudSync.Interface.Data
{
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    public class VisualStudioSettingsVersion : IExtensibleDataObject
    {
        private ExtensionDataObject extensionData;

        [DataMember]
        public int VsMajorVersion { get; set; }
        [DataMember]
        public int VsMinorVersion { get; set; }
        [DataMember]
        public string VsEdition { get; set; }
        [DataMember]
        public Guid SettingsTimestamp { get; set; }

        public ExtensionDataObject ExtensionData { get { return this.extensionData; } set { this.extensionData = value; } }
    }
}
