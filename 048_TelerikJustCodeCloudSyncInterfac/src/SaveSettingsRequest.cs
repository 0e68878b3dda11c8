/*
 * Uploads add-in settings. The token and the metadata record go as message headers and the raw
 * bytes as the single body stream, because JustCodeSettings.SettingsData is never serialized.
 */
using System.IO;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Telerik.JustCode.CloudSync.Interface.Data
{
    [MessageContract]
    public class SaveSettingsRequest : IExtensibleDataObject
    {
        private ExtensionDataObject extensionData;

        [MessageHeader]
        public AuthenticationToken AuthenticationToken { get; set; }

        [MessageHeader]
        public JustCodeSettings JustCodeSettings { get; set; }

        [MessageBodyMember]
        public Stream RawSettingsData { get; set; }

        public ExtensionDataObject ExtensionData { get { return this.extensionData; } set { this.extensionData = value; } }
    }
}
