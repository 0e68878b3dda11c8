/*
 * Text option whose value is stored unchanged as its element's text; implicit conversions let
 * callers treat it as a plain string.
 */
namespace Telerik.JustCode.Settings.Options
{
    public class StringSettingsOption : StringBasedSettingsOption<string>
    {
        public StringSettingsOption()
        {
        }

        public StringSettingsOption(string value)
            : base(value)
        {
        }

        /// <summary>
        /// A null value writes no text, so it is read back as an empty string.
        /// </summary>
        protected override string GetStringForValue(string value)
        {
            return value;
        }

        protected override string GetValueForString(string stringRep)
        {
            return stringRep;
        }

        public static implicit operator string(StringSettingsOption option)
        {
            return option.Value;
        }

        public static implicit operator StringSettingsOption(string value)
        {
            return new StringSettingsOption(value);
        }
    }
}
