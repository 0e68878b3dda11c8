/*
 * Stores each hint's bool as XML Schema text through XmlConvert and parses it back.
 */
using System.Xml;

namespace Telerik.JustCode.CommonSettings
{
    /// <summary>
    /// Whether the hints of each code marker group are shown.
    /// </summary>
    public class HintsOption : SubOptionsDictionaryOption<HintBoolOption>
    {
        protected override string GetStringForValue(HintBoolOption subOption)
        {
            return XmlConvert.ToString(subOption.Value);
        }

        protected override HintBoolOption CreateSubOption(string language, string value)
        {
            // XmlConvert.ToBoolean accepts "true", "false", "1" and "0", and throws
            // FormatException on any other text.
            return new HintBoolOption(language, XmlConvert.ToBoolean(value));
        }

        protected override SubOptionsDictionaryOption<HintBoolOption> CreateEmpty()
        {
            return new HintsOption();
        }
    }
}
