/*
 * Boolean option kept as the text of its XML element through XmlConvert; implicit conversions let
 * callers treat it as a plain bool.
 */
using System.Xml;

namespace Telerik.JustCode.Settings.Options
{
    public class BoolSettingsOption : StringBasedSettingsOption<bool>
    {
        public BoolSettingsOption()
        {
        }

        public BoolSettingsOption(bool value)
            : base(value)
        {
        }

        protected override string GetStringForValue(bool value)
        {
            return XmlConvert.ToString(value);
        }

        /// <summary>
        /// XmlConvert accepts "true", "false", "1" or "0", with surrounding whitespace; any other
        /// text throws FormatException.
        /// </summary>
        protected override bool GetValueForString(string stringRep)
        {
            return XmlConvert.ToBoolean(stringRep);
        }

        public static implicit operator bool(BoolSettingsOption option)
        {
            return option.Value;
        }

        public static implicit operator BoolSettingsOption(bool value)
        {
            return new BoolSettingsOption(value);
        }
    }
}
