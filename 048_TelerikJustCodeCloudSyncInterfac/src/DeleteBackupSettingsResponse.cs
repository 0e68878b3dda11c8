/*
 * Returns the outcome of a delete as the message body and serves both delete operations. The
 * parameterless constructor leaves Result at Failed, the enum's zero value.
 */
namespace Telerik.JustCode.CloudSync.Interface.Data
{
    using System.Runtime.Serialization;
    using System.ServiceModel;

    [MessageContract]
    public class DeleteBackupSettingsResponse : IExtensibleDataObject
    {
        private ExtensionDataObject extensionData;

        [MessageBodyMember]
        public DeleteOperationResult Result { get; set; }

        public DeleteBackupSettingsResponse()
        {
        }

        public DeleteBackupSettingsResponse(DeleteOperationResult result)
        {
            this.Result = result;
        }

        public ExtensionDataObject ExtensionData { get { return this.extensionData; } set { this.extensionData = value; } }
    }
}
