/*
 * Reports whether a save created new settings and which id they received. All three constructors
 * set the same flag-and-id pair, and the parameterless one pairs false with an id of -1.
 */
namespace Telerik.JustCode.CloudSync.Interface.Data
{
    using System.Runtime.Serialization;

    [DataContract]
    public class AddedSettingsInfo : IExtensibleDataObject
    {
        private ExtensionDataObject extensionData;

        [DataMember]
        public bool NewSettingsAdded { get; set; }

        [DataMember]
        public int NewSettingsId { get; set; }

        public AddedSettingsInfo()
            : this(newSettingsAdded: false, newSettingsId: -1)
        {
        }

        /// <summary>
        /// For example, new AddedSettingsInfo(7) chains to the two-argument constructor with true
        /// and 7, so NewSettingsAdded is true and NewSettingsId is 7.
        /// </summary>
        public AddedSettingsInfo(int newSettingsId)
            : this(newSettingsAdded: true, newSettingsId: newSettingsId)
        {
            this.NewSettingsId = newSettingsId;
        }

        public AddedSettingsInfo(bool newSettingsAdded, int newSettingsId)
        {
            this.NewSettingsAdded = newSettingsAdded;
            this.NewSettingsId = newSettingsId;
        }

        public ExtensionDataObject ExtensionData { get { return this.extensionData; } set { this.extensionData = value; } }
    }
}
