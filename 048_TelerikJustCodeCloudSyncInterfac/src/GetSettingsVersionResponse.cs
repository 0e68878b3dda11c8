/*
 * Returns a result code and the stored add-in settings version, with no bytes. Built from a code
 * alone, Version stays null; a default instance reports Failed because Failed is the enum's zero
 * value.
 */
namespace Telerik.JustCode.CloudSync.Interface.Data
{
    using System.Runtime.Serialization;

    [DataContract]
    public class GetSettingsVersionResponse : IExtensibleDataObject
    {
        private ExtensionDataObject extensionData;

        [DataMember]
        public OperationResult Result { get; set; }

        [DataMember]
        public JustCodeSettingsVersion Version { get; set; }

        public GetSettingsVersionResponse()
        {
        }

        public GetSettingsVersionResponse(OperationResult result)
        {
            this.Result = result;
        }

        public ExtensionDataObject ExtensionData { get { return this.extensionData; } set { this.extensionData = value; } }
    }
}
