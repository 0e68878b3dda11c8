/*
 * Holds the structural highlighting options as serializable setting fields. DefaultColor and
 * LineType are typed views over the text stored in two of them.
 */
using System;
using System.ComponentModel.Composition;
using System.Runtime.Serialization;
using System.Windows.Media;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.Options;

namespace Telerik.JustCode.StructuralHighlighting.Options
{
    /// <summary>
    /// The settings of structural highlighting. The colour and the line type are stored as text.
    /// </summary>
    [DataContract(Namespace = "")]
    [Export(typeof(IUserSettingsObject))]
    public class StructuralHighlightingSettings : IUserSettingsObject
    {
        /// <summary>
        /// EmitDefaultValue false leaves a field out of the serialized data only while it is null.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public BoolSettingsOption EnableStructuralHighlighting = true;

        [DataMember(EmitDefaultValue = false)]
        public StringSettingsOption DefaultColorOption = "#FFA9A9A9";

        [DataMember(EmitDefaultValue = false)]
        public StringSettingsOption LineTypeOption = LineType.SingleVerticalLine.ToString();

        [DataMember(EmitDefaultValue = false)]
        public HighlitingItemsList HighlightingItems = new HighlitingItemsList();

        public Color DefaultColor
        {
            get { return (Color)ColorConverter.ConvertFromString(this.DefaultColorOption); }
            // Color.ToString gives the "#AARRGGBB" form the default uses, so the getter can parse
            // it back.
            set { this.DefaultColorOption = value.ToString(); }
        }

        public LineType LineType
        {
            // The parse is case-sensitive, and text that names no LineType member throws.
            get { return (LineType)Enum.Parse(typeof(LineType), this.LineTypeOption); }
            set { this.LineTypeOption = value.ToString(); }
        }
    }
}
