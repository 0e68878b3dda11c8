/*
 * Summarizes one add-in backup for listing by its id, name and version, and never carries the
 * settings bytes.
 */
namespace Telerik.JustCode.CloudSync.Interface.Data
{
    using System.Runtime.Serialization;

    [DataContract]
    public class JustCodeBackupSettings : IExtensibleDataObject, IBackupSettings
    {
        private ExtensionDataObject extensionData;

        public JustCodeBackupSettings(int settingsId, string name)
        {
            this.SettingsId = settingsId;
            this.Name = name;
        }

        public JustCodeBackupSettings()
        {
        }

        /// <summary>
        /// Copies SettingsId, SettingsName (into Name) and Version from a full record. The Version
        /// object is shared with the source, SettingsData is dropped, and a null argument throws
        /// NullReferenceException.
        /// </summary>
        public JustCodeBackupSettings(JustCodeSettings justCodeSettings)
        {
            this.SettingsId = justCodeSettings.SettingsId;
            this.Name = justCodeSettings.SettingsName;
            this.Version = justCodeSettings.Version;
        }

        [DataMember]
        public int SettingsId { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public JustCodeSettingsVersion Version { get; set; }

        public ExtensionDataObject ExtensionData { get { return this.extensionData; } set { this.extensionData = value; } }
    }
}
