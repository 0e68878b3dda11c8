/*
 * Returns a result code and the stored IDE settings version, with no settings bytes. The
 * one-argument constructor leaves Version null, and a parameterless instance also reports Failed.
 */
namespace Telerik.JustCode.CloudSync.Interface.Data
{
    using System.Runtime.Serialization;

    [DataContract]
    public class GetVsSettingsVersionResponse : IExtensibleDataObject
    {
        private ExtensionDataObject extensionData;

        [DataMember]
        public OperationResult Result { get; set; }

        [DataMember]
        public VisualStudioSettingsVersion Version { get; set; }

        public GetVsSettingsVersionResponse()
        {
        }

        public GetVsSettingsVersionResponse(OperationResult result)
        {
            this.Result = result;
        }

        public ExtensionDataObject ExtensionData { get { return this.extensionData; } set { this.extensionData = value; } }
    }
}
