/*
 * Names the backed-up settings to delete by id and name, along with the user's token and
 * environment. Every member is a message header, so the message body stays empty; both delete
 * operations use this request.
 */
namespace Telerik.JustCode.CloudSync.Interface.Data
{
    using System.Runtime.Serialization;
    using System.ServiceModel;

    [MessageContract]
    public class DeleteBackupSettingsRequest : IExtensibleDataObject
    {
        private ExtensionDataObject extensionData;

        [MessageHeader]
        public AuthenticationToken AuthenticationToken { get; set; }

        [MessageHeader]
        public int SettingsId { get; set; }

        [MessageHeader]
        public string SettingsName { get; set; }

        [MessageHeader]
        public EnvironmentData EnvironmentData { get; set; }

        public ExtensionDataObject ExtensionData { get { return this.extensionData; } set { this.extensionData = value; } }
    }
}
