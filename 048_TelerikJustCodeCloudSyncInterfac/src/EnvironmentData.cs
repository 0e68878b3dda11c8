/*
 * Sent with requests to describe the caller's IDE by its major version alone; if the caller never
 * sets it, 0 is sent.
 */
namespace Telerik.JustCode.CloudSync.Interface.Data
{
    using System.Runtime.Serialization;

    [DataContract]
    public class EnvironmentData : IExtensibleDataObject
    {
        private ExtensionDataObject extensionData;

        [DataMember]
        public int VsMajorVersion { get; set; }

        public ExtensionDataObject ExtensionData { get { return this.extensionData; } set { this.extensionData = value; } }

        public EnvironmentData()
        {
        }
    }
}
