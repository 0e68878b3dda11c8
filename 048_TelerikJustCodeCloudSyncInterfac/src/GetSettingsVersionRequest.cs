/*
 * Asks for the version of one stored settings entry by token, id, name and major version, plus the
 * caller's environment.
 */
namespace Telerik.JustCode.CloudSync.Interface.Data
{
    using System.Runtime.Serialization;

    [DataContract]
    public class GetSettingsVersionRequest : IExtensibleDataObject
    {
        private ExtensionDataObject extensionData;

        [DataMember]
        public AuthenticationToken AuthenticationToken { get; set; }
        [DataMember]
        public int SettingsId { get; set; }
        [DataMember]
        public string SettingsName { get; set; }
        /// <summary>
        /// Members without Order serialize first, in alphabetical order: AuthenticationToken,
        /// SettingsId, SettingsName. MajorVersion (Order 4) and EnvironmentData (Order 5) follow.
        /// </summary>
        [DataMember(Order=4)]
        public int MajorVersion { get; set; }
        [DataMember(Order = 5)]
        public EnvironmentData EnvironmentData { get; set; }

        public ExtensionDataObject ExtensionData { get { return this.extensionData; } set { this.extensionData = value; } }
    }
}
