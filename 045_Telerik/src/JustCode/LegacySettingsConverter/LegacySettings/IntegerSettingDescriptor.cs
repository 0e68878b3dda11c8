/*
 * Turns a stored setting string into an int setting using int.Parse, which throws on null,
 * non-numeric or out-of-range text; the version argument is not used.
 */
namespace Telerik.JustCode.LegacySettingsConverter.LegacySettings
{
    internal class IntegerSettingDescriptor : SettingDescriptor<int>
    {
        public IntegerSettingDescriptor(string key, string category, int defaultValue)
                : base(key, category, defaultValue)
        {
        }

        public override Setting CreateSetting(string settingString, int version)
        {
            int realValue = int.Parse(settingString);
            return new Setting<int>(this, realValue);
        }
    }
}
