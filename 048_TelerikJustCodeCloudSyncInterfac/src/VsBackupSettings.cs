/*
 * Summarizes one IDE backup for listing by its id, name and version, and never holds the settings
 * bytes.
 */
namespace Telerik.JustCode.CloudSync.Interface.Data
{
    using System.Runtime.Serialization;

    [DataContract]
    public class VsBackupSettings : IExtensibleDataObject, IBackupSettings
    {
        private ExtensionDataObject extensionData;

        public VsBackupSettings(int settingsId, string name)
        {
            this.SettingsId = settingsId;
            this.Name = name;
        }

        public VsBackupSettings()
        {
        }

        /// <summary>
        /// Copies SettingsId, SettingsName (into Name) and Version from a full record; the Version
        /// object is shared, not cloned, and SettingsData is left out. A null argument throws
        /// NullReferenceException.
        /// </summary>
        public VsBackupSettings(VisualStudioSettings visualStudioSettings)
        {
            this.SettingsId = visualStudioSettings.SettingsId;
            this.Name = visualStudioSettings.SettingsName;
            this.Version = visualStudioSettings.Version;
        }

        [DataMember]
        public int SettingsId { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public VisualStudioSettingsVersion Version { get; set; }

        public ExtensionDataObject ExtensionData { get { return this.extensionData; } set { this.extensionData = value; } }
    }
}
