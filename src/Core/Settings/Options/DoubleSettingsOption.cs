/*
 * Double option kept as the text of its XML element through XmlConvert, which ignores culture;
 * implicit conversions let callers treat it as a plain double.
 */
using System.Xml;

namespace Telerik.JustCode.Settings.Options
{
    public class DoubleSettingsOption : StringBasedSettingsOption<double>
    {
        public DoubleSettingsOption()
        {
        }

        public DoubleSettingsOption(double value)
            : base(value)
        {
        }

        /// <summary>
        /// Infinities are written as "INF" and "-INF" and NaN as "NaN", and GetValueForString reads
        /// these back.
        /// </summary>
        protected override string GetStringForValue(double value)
        {
            return XmlConvert.ToString(value);
        }

        protected override double GetValueForString(string stringRep)
        {
            return XmlConvert.ToDouble(stringRep);
        }

        public static implicit operator double(DoubleSettingsOption option)
        {
            return option.Value;
        }

        public static implicit operator DoubleSettingsOption(double value)
        {
            return new DoubleSettingsOption(value);
        }
    }
}
