/*
 * Stores a setting of type T as XML text written and read by XmlSerializer. A failed read is
 * logged and falls back to DefaultValue, and a failed write is logged and yields an empty string.
 * CreateDefaultSetting chains the two: it serializes DefaultValue and passes that text, with this
 * descriptor's Version, to the virtual CreateSetting, so a subclass that overrides CreateSetting
 * also decides how the default is read.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Telerik.JustCode.Common;

namespace Telerik.JustCode.LegacySettingsConverter.LegacySettings
{
    internal class SerializableSettingDescriptor<T> : SettingDescriptor<T>
    {
        public SerializableSettingDescriptor(string key, string category, T defaultValue)
                : base(key, category, defaultValue)
        {
        }

        public override Setting CreateSetting(string settingString, int version)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));

            // Starting from DefaultValue is what keeps the default in place when Deserialize
            // throws.
            object deserializedValue = this.DefaultValue;
            using (XmlReader reader = XmlReader.Create(new StringReader(settingString)))
            {
                try
                {
                    deserializedValue = serializer.Deserialize(reader);
                }
                catch (Exception exc)
                {
                    Logger.LogMessage("Settings deserialize failed. Exception:" + exc.ToString());
                }
            }

            return new Setting<T>(this, (T)deserializedValue);
        }

        public override Setting CreateDefaultSetting()
        {
            string defaultValueString = this.SerializeSettingValue(this.DefaultValue);
            return this.CreateSetting(defaultValueString, this.Version);
        }

        protected virtual string SerializeSettingValue(T settingValue)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            try
            {
                using (StringWriter stringWriter = new StringWriter())
                {
                    serializer.Serialize(stringWriter, settingValue);
                    return stringWriter.ToString();
                }
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
                // CreateDefaultSetting passes this empty text on; in this class's CreateSetting it
                // fails to deserialize and the default is returned.
                return string.Empty;
            }
        }
    }
}
