/*
 * Holds one stored add-in settings record. SettingsData and User stay out of serialization, so the
 * bytes move separately as the messages' RawSettingsData stream.
 */
namespace Telerik.JustCode.CloudSync.Interface.Data
{
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    public class JustCodeSettings : IExtensibleDataObject
    {
        private ExtensionDataObject extensionData;

        /// <summary>
        /// The serialized order is UserId and Version first (no Order, alphabetical), then
        /// SettingsId (3), SettingsName (4) and IsDeleted (5).
        /// </summary>
        [DataMember(Order=3)]
        public int SettingsId { get; set; }

        [DataMember]
        public Guid UserId { get; set; }

        [DataMember]
        public JustCodeSettingsVersion Version { get; set; }

        [DataMember(Order = 4)]
        public string SettingsName { get; set; }

        [DataMember(Order = 5)]
        public bool IsDeleted { get; set; }

        [IgnoreDataMember]
        public byte[] SettingsData { get; set; }

        [IgnoreDataMember]
        public virtual User User { get; set; }

        public ExtensionDataObject ExtensionData { get { return this.extensionData; } set { this.extensionData = value; } }

        /// <summary>
        /// Copies only UserId, Version and SettingsData, which are shared, not cloned. SettingsId
        /// stays 0, SettingsName stays null and IsDeleted stays false.
        /// </summary>
        public static JustCodeSettings CreateMainSettings(JustCodeSettings namedSettings)
        {
            return new JustCodeSettings
            {
                UserId = namedSettings.UserId,
                Version = namedSettings.Version,
                SettingsData = namedSettings.SettingsData
            };
        }
    }
}
