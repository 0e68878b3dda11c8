/*
 * Turns a stored setting string into a double setting using double.Parse, which throws on text it
 * can't parse; the version argument is not used.
 */
namespace Telerik.JustCode.LegacySettingsConverter.LegacySettings
{
    internal class DoubleSettingDescriptor : SettingDescriptor<double>
    {
        public DoubleSettingDescriptor(string key, string category, double defaultValue)
            : base(key, category, defaultValue) {}

        public override Setting CreateSetting(string justTesting, int version)
        {
            double val = double.Parse(justTesting);
            return new Setting<double>(this, val);
        }
    }
}
