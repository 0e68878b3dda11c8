/*
 * Returns a result code and the user's IDE backup entries. The constructor sets only the code and
 * leaves BackupSettings null until the list is assigned. The serializer builds instances without
 * running any constructor.
 */
namespace Telerik.JustCode.CloudSync.Interface.Data
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract]
    public class GetVisualStudioBackupSettingsResponse : IExtensibleDataObject
    {
        private ExtensionDataObject extensionData;

        public GetVisualStudioBackupSettingsResponse(OperationResult result)
        {
            this.Result = result;
        }

        [DataMember]
        public OperationResult Result { get; set; }

        [DataMember]
        public List<VsBackupSettings> BackupSettings { get; set; }

        public ExtensionDataObject ExtensionData { get { return this.extensionData; } set { this.extensionData = value; } }
    }
}
