/*
 * Returns a result code and the user's add-in backup entries. The only constructor sets the code
 * and leaves BackupSettings null until the list is assigned. The serializer needs no parameterless
 * constructor to build it.
 */
namespace Telerik.JustCode.CloudSync.Interface.Data
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract]
    public class GetJustCodeBackupSettingsResponse : IExtensibleDataObject
    {
        private ExtensionDataObject extensionData;

        public GetJustCodeBackupSettingsResponse(OperationResult result)
        {
            this.Result = result;
        }

        [DataMember]
        public OperationResult Result { get; set; }

        [DataMember]
        public List<JustCodeBackupSettings> BackupSettings { get; set; }

        public ExtensionDataObject ExtensionData { get { return this.extensionData; } set { this.extensionData = value; } }
    }
}
