/*
 * Integer option kept as the text of its XML element through XmlConvert; implicit conversions let
 * callers treat it as a plain int.
 */
using System.Xml;

namespace Telerik.JustCode.Settings.Options
{
    public class IntSettingsOption : StringBasedSettingsOption<int>
    {
        public IntSettingsOption()
        {
        }

        public IntSettingsOption(int value)
            : base(value)
        {
        }

        protected override string GetStringForValue(int value)
        {
            return XmlConvert.ToString(value);
        }

        /// <summary>
        /// Text outside the Int32 range throws OverflowException, and non-numeric text throws
        /// FormatException.
        /// </summary>
        protected override int GetValueForString(string stringRep)
        {
            return XmlConvert.ToInt32(stringRep);
        }

        public static implicit operator int(IntSettingsOption option)
        {
            return option.Value;
        }

        public static implicit operator IntSettingsOption(int value)
        {
            return new IntSettingsOption(value);
        }
    }
}
