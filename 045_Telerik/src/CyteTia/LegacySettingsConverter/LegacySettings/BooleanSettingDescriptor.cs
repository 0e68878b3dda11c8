namespace Telerik.JustCode.LegacySettingsConverter.LegacySettings
{
    internal class BooleanSettingDescriptor : SettingDescriptor<bool>
    {
        public BooleanSettingDescriptor(string key, string category, bool defaultValue)
            : base(key, category, defaultValue)
        {
        }

        /// <summary>
        /// Creates a <see cref="Setting"/> by <paramref name="settingString"/>.
        /// </summary>
        /// <param name="settingString">The string that represents the setting in its persisted form.</param>
        /// <param name="version">
        /// The version of the setting.
        /// </param>
        /// <returns>
        /// The setting created from the string.
        /// </returns>
        public override Setting CreateSetting(string settingString, int version)
        {
            var settingValue = bool.Parse(settingString);

            return new Setting<bool>(this, settingValue);
        }
    }
}
