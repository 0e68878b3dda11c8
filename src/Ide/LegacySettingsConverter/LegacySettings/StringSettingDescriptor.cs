/*
 * Describes a legacy setting whose stored text is its value; CreateSetting wraps that text
 * unchanged, whatever version it is given.
 */
namespace Telerik.JustCode.LegacySettingsConverter.LegacySettings
{
    /// <summary>
    /// A setting whose value is its text.
    /// </summary>
    internal class StringSettingDescriptor : SettingDescriptor<string>
    {
        public StringSettingDescriptor(string key, string category, string defaultValue)
            : base(key, category, defaultValue)
        {
        }

        public override Setting CreateSetting(string settingString, int version)
        {
            return new Setting<string>(this, settingString);
        }
    }
}
