/*
 * Requests one settings entry by token, id, name, major version and environment; both the add-in
 * and IDE download operations take it. With no stream, every member goes into the wrapped body as
 * its own element.
 */
namespace Telerik.JustCode.CloudSync.Interface.Data
{
    using System.Runtime.Serialization;
    using System.ServiceModel;

    [MessageContract]
    public class GetSettingsRequest : IExtensibleDataObject
    {
        private ExtensionDataObject extensionData;

        [MessageBodyMember]
        public AuthenticationToken AuthenticationToken { get; set; }

        [MessageBodyMember]
        public int SettingsId { get; set; }

        [MessageBodyMember]
        public string SettingsName { get; set; }
        
        [MessageBodyMember]
        public int MajorVersion { get; set; }

        [MessageBodyMember]
        public EnvironmentData EnvironmentData { get; set; }

        public ExtensionDataObject ExtensionData { get { return this.extensionData; } set { this.extensionData = value; } }
    }
}
