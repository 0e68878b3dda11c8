/*
 * A reply message whose body carries the outcome of a settings save and the details of the added
 * settings. Through ExtensionData, elements the serializer does not map to these members are kept,
 * so they survive a round trip.
 */
namespace Telerik.JustCode.CloudSync.Interface.Data
{
    [System.ServiceModel.MessageContractAttribute()]
    public class SaveSettingsResponse : object, System.Runtime.Serialization.IExtensibleDataObject
    {

        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private SaveOperationResult ResultField;

        private AddedSettingsInfo AddedSettingsInfoField;

        [global::System.ServiceModel.MessageBodyMemberAttribute()]
        public SaveOperationResult Result
        {
            get
            {
                return this.ResultField;
            }
            set
            {
                this.ResultField = value;
            }
        }

        [global::System.ServiceModel.MessageBodyMemberAttribute()]
        public AddedSettingsInfo AddedSettingsInfo
        {
            get
            {
                return this.AddedSettingsInfoField;
            }
            set
            {
                this.AddedSettingsInfoField = value;
            }
        }

        /// <summary>
        /// Leaves Result and AddedSettingsInfo at their default values.
        /// </summary>
        public SaveSettingsResponse() { }
        
        /// <summary>
        /// Supplies a new, empty AddedSettingsInfo, so callers that report only an outcome still
        /// get a non-null AddedSettingsInfo.
        /// </summary>
        public SaveSettingsResponse(SaveOperationResult result) : this(result, new AddedSettingsInfo())
        {
        }

        /// <summary>
        /// Stores both arguments unchanged, including null.
        /// </summary>
        public SaveSettingsResponse(SaveOperationResult result, AddedSettingsInfo addedSettingsId)
        {
            this.Result = result;
            this.AddedSettingsInfo = addedSettingsId;
        }

        /// <summary>
        /// Populated and read by the serializer, not by this class.
        /// </summary>
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }
    }
}
