/*
 * Keeps the cyclomatic complexity adornment's font color and position as strings in private data
 * members. Typed properties convert them on each access: the color through the WPF ColorConverter
 * and the position through Enum.Parse. Setting a typed property writes its string form back.
 */
using System;
using System.ComponentModel.Composition;
using System.Runtime.Serialization;

using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.Options;
using Telerik.JustCode.Settings.UI;

namespace Telerik.JustCode.CommonSettings
{
    /// <summary>
    /// Represents the settings for the ui of cyclomatic complexity.
    /// </summary>
    [Export(typeof(IUserSettingsObject))]
    [DataContract(Namespace="")]
    public class CyclomaticComplexityUISettings : IUserSettingsObject
    {
        public const string DefaultFontColorString = "#ff888888";

        [DataMember(EmitDefaultValue = false)]
        [OptionUIMetadata("CodeMetricsSettings", "Font Color")]
        private StringSettingsOption fontColor = DefaultFontColorString;

        /// <summary>
        /// Stored as the enum member's name, so it round-trips through AdornmentPosition.ToString
        /// and Enum.Parse.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [OptionUIMetadata("CodeMetricsSettings", "Position")]
        private StringSettingsOption position = AdornmentPosition.LeftOfDeclaration.ToString();

        public StringSettingsOption FontColorOption
        {
            get
            {
                return this.fontColor;
            }

            set
            {
                this.fontColor = value;
            }
        }

        public System.Windows.Media.Color FontColor
        {
            get
            {
                // Parses on every read. The default "#ff888888" is ARGB hex, and a string the
                // converter cannot read throws instead of falling back to a default.
                return (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(FontColorOption);
            }

            set
            {
                // Color.ToString gives the "#AARRGGBB" form, which ConvertFromString reads back to
                // the same color.
                this.FontColorOption = value.ToString();
            }
        }

        public StringSettingsOption AdornmentPositionOption
        {
            get
            {
                return this.position;
            }

            set
            {
                this.position = value;
            }
        }

        public AdornmentPosition AdornmentPosition
        {
            get
            {
                // Enum.Parse here is case-sensitive and throws ArgumentException for a name that
                // is not a member of AdornmentPosition.
                return (AdornmentPosition)Enum.Parse(typeof(AdornmentPosition), AdornmentPositionOption);
            }

            set
            {
                this.AdornmentPositionOption = value.ToString();
            }
        }
    }
}
