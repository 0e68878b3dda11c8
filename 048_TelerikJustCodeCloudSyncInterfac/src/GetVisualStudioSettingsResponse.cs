/*
 * Returns one IDE settings record, with the result code and metadata as headers and the bytes as
 * the only body stream. VisualStudioSettings.SettingsData is not serialized, so the bytes reach
 * the caller only through RawSettingsData. The single-argument constructor leaves both of them
 * null.
 */
namespace Telerik.JustCode.CloudSync.Interface.Data
{
    using System.IO;
    using System.Runtime.Serialization;
    using System.ServiceModel;

    [MessageContract]
    public class GetVisualStudioSettingsResponse : IExtensibleDataObject
    {
        private ExtensionDataObject extensionData;

        public GetVisualStudioSettingsResponse()
        {
        }

        public GetVisualStudioSettingsResponse(OperationResult result)
        {
            this.Result = result;
        }

        [MessageHeader]
        public OperationResult Result { get; set; }

        [MessageHeader]
        public VisualStudioSettings VisualStudioSettings { get; set; }

        [MessageBodyMember]
        public Stream RawSettingsData { get; set; }

        public ExtensionDataObject ExtensionData { get { return this.extensionData; } set { this.extensionData = value; } }
    }
}
