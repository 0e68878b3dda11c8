/*
 * Reads an enum setting stored as its integer value: text that int.TryParse accepts is converted
 * to T with Enum.ToObject, and any other text, including null or empty, gives DefaultValue.
 */
using System;

namespace Telerik.JustCode.LegacySettingsConverter.LegacySettings
{
    [Obsolete("This setting descriptor should not be used. It serializes the enum to an integer. " +
              "This is both unreadable and wrong (enum can be long)")]
    internal class EnumSettingDescriptor<T> : SettingDescriptor<T>
    {
        public EnumSettingDescriptor(string key, string category, T defaultValue)
                : base(key, category, defaultValue)
        { }

        public override Setting CreateSetting(string setting, int version)
        {
            int value;
            if (int.TryParse(setting, out value))
            {
                // Enum.ToObject does not check for a named member, so text such as 99 becomes an
                // unnamed T value rather than the default.
                T converted = (T)Enum.ToObject(typeof(T), value);
                return new Setting<T>(this, converted);
            }
            else
            {
                return new Setting<T>(this, this.DefaultValue);
            }
        }
    }
}
