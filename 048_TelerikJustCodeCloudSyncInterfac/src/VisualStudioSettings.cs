/*
 * Holds one stored IDE settings record: its id, owner, version, name, deletion flag and raw bytes.
 * SettingsData and User are excluded from serialization, so the bytes travel only as the messages'
 * RawSettingsData streams.
 */
namespace Telerik.JustCode.CloudSync.Interface.Data
{
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    public class VisualStudioSettings : IExtensibleDataObject
    {
        private ExtensionDataObject extensionData;

        [DataMember]
        public int SettingsId { get; set; }
        [DataMember]
        public Guid UserId { get; set; }
        [DataMember]
        public VisualStudioSettingsVersion Version { get; set; }
        [DataMember]
        public string SettingsName { get; set; }
        [DataMember]
        public bool IsDeleted { get; set; }
        [IgnoreDataMember]
        public byte[] SettingsData { get; set; }
        [IgnoreDataMember]
        public virtual User User { get; set; }

        public ExtensionDataObject ExtensionData { get { return this.extensionData; } set { this.extensionData = value; } }

        /// <summary>
        /// Copies only UserId, Version and SettingsData, so SettingsId is 0, SettingsName is null
        /// and IsDeleted is false. The Version object and the byte array are shared with the
        /// backup, not cloned.
        /// </summary>
        public static VisualStudioSettings CreateMainSettings(VisualStudioSettings backupSettings)
        {
            return new VisualStudioSettings
            {
                UserId = backupSettings.UserId,
                Version = backupSettings.Version,
                SettingsData = backupSettings.SettingsData
            };
        }
    }
}
