/*
 * Holds the three general XML formatting choices on the "XmlCodeStyles" page: one for attributes
 * and two for elements. Every one starts as PreserveManual, and each is written by data contract
 * only when it differs from its type's default value.
 */
using System.Runtime.Serialization;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.CodeStyleSettings.Xml
{
    [DataContract(Namespace = "")]
    public class XmlFormatterCodeStyleGeneralSettings : IStandardDiffMergeStrategy
    {
        public const string GeneralGroupName = "General";

        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("XmlCodeStyles", GeneralGroupName, "Attributes")]
        public LearnableEnumCodeStyleOption<XmlAttributeFormatting> AttributesFormattingOption = XmlAttributeFormatting.PreserveManual;

        /// <summary>
        /// Elements with empty content and elements with only text are two separate values, so each
        /// can be formatted in its own way.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("XmlCodeStyles", GeneralGroupName, "Elements with empty content")]
        public LearnableEnumCodeStyleOption<XmlElementFormatting> ElementsEmptyContentFormattingOption = XmlElementFormatting.PreserveManual;

        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("XmlCodeStyles", GeneralGroupName, "Elements with textual content")]
        public LearnableEnumCodeStyleOption<XmlElementFormatting> ElementsPlainTextualContentFormattingOption = XmlElementFormatting.PreserveManual;
    }
}
