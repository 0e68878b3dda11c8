/*
 * Returns the sign-in result code together with the authentication token that later calls present.
 * No constructor sets either member, so an unset Result reads as Failed.
 */
namespace Telerik.JustCode.CloudSync.Interface.Data
{
    using System.Runtime.Serialization;

    [DataContract]
    public class LogonResponse : IExtensibleDataObject
    {
        private ExtensionDataObject extensionData;

        [DataMember]
        public OperationResult Result { get; set; }

        [DataMember]
        public AuthenticationToken AuthenticationToken { get; set; }

        public ExtensionDataObject ExtensionData { get { return this.extensionData; } set { this.extensionData = value; } }
    }
}
