using System;

namespace Telerik.JustCode.CommonSettings
{
    /// <summary>
    /// How the problems of each error and warning code marker group are shown.
    /// </summary>
    public class CodeMarkersAppearanceOption : SubOptionsDictionaryOption<DisplayOption>
    {
        protected override string GetStringForValue(DisplayOption subOption)
        {
            return subOption.Value.ToString();
        }

        protected override DisplayOption CreateSubOption(string language, string value)
        {
            return new DisplayOption(language, (WarningDisplayOption)Enum.Parse(typeof(WarningDisplayOption), value, true));
        }

        protected override SubOptionsDictionaryOption<DisplayOption> CreateEmpty()
        {
            return new CodeMarkersAppearanceOption();
        }
    }
}
