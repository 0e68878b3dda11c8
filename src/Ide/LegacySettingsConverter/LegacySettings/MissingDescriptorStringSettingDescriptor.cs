namespace Telerik.JustCode.LegacySettingsConverter.LegacySettings
{
    /// <summary>
    /// Keeps the raw text of an entry of a legacy settings file that no descriptor knows.
    /// </summary>
    internal class MissingDescriptorStringSettingDescriptor : SettingDescriptor<string>
    {
        private readonly int version;

        public MissingDescriptorStringSettingDescriptor(string key, string category, string defaultValue, int version)
            : base(key, category, defaultValue)
        {
            this.version = version;
        }

        public override int Version
        {
            get { return this.version; }
        }

        public override Setting CreateSetting(string settingString, int version)
        {
            return new Setting<string>(this, settingString);
        }
    }
}
