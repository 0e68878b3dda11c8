/*
 * Uploads IDE settings. The token and settings metadata travel as message headers, and the raw
 * bytes are the body stream; WCF requires such a stream to be the only body member.
 */
namespace Telerik.JustCode.CloudSync.Interface.Data
{
    using System.IO;
    using System.Runtime.Serialization;
    using System.ServiceModel;

    [MessageContract]
    public class SaveVisualStudioSettingsRequest : IExtensibleDataObject
    {
        private ExtensionDataObject extensionData;

        [MessageHeader]
        public AuthenticationToken AuthenticationToken { get; set; }

        [MessageHeader]
        public VisualStudioSettings VisualStudioSettings { get; set; }

        [MessageBodyMember]
        public Stream RawSettingsData { get; set; }

        public ExtensionDataObject ExtensionData { get { return this.extensionData; } set { this.extensionData = value; } }
    }
}
