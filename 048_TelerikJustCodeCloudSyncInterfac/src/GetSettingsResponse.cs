/*
 * Returns one add-in settings record for download, with the result code and metadata as headers
 * and the bytes as the only body stream. JustCodeSettings.SettingsData is not serialized, so
 * RawSettingsData is the only path for the bytes.
 */
namespace Telerik.JustCode.CloudSync.Interface.Data
{
	using System.IO;
	using System.Runtime.Serialization;
	using System.ServiceModel;

    [MessageContract]
    public class GetSettingsResponse : IExtensibleDataObject
    {
        private ExtensionDataObject extensionData;

        public GetSettingsResponse()
        {
        }

        public GetSettingsResponse(OperationResult result)
        {
            this.Result = result;
        }

        [MessageHeader]
        public OperationResult Result { get; set; }

        [MessageHeader]
        public JustCodeSettings Settings { get; set; }

        [MessageBodyMember]
        public Stream RawSettingsData { get; set; }

        public ExtensionDataObject ExtensionData { get { return this.extensionData; } set { this.extensionData = value; } }
    }
}
