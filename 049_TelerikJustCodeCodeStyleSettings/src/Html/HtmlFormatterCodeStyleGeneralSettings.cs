/*
 * General HTML formatting options. Each option takes its default through an implicit conversion of
 * its option type, and appears in the settings UI under the page key "HtmlCodeStyles/General". A
 * null field is omitted from serialized output.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.Options;

namespace Telerik.JustCode.CodeStyleSettings.Html
{
    [DataContract(Namespace = "")]
    public class HtmlFormatterCodeStyleGeneralSettings : IStandardDiffMergeStrategy
    {
        public const string GeneralGroupName = "General";

        /// <summary>
        /// Assigning the enum value creates the option object through that option type's implicit
        /// conversion, with manual formatting preserved by default.
        /// </summary>
        [CodeStyleOptionUIMetadata("HtmlCodeStyles", GeneralGroupName, "Attributes")]
        [DataMember(EmitDefaultValue = false)]
        public LearnableEnumCodeStyleOption<XmlAttributeFormatting> AttributesFormattingOption = XmlAttributeFormatting.PreserveManual;
        /// <summary>
        /// Empty elements and elements with text-only content are configured separately, and both
        /// default to preserving manual formatting.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("HtmlCodeStyles", GeneralGroupName, "Elements with empty content")]
        public LearnableEnumCodeStyleOption<XmlElementFormatting> ElementsEmptyContentFormattingOption = XmlElementFormatting.PreserveManual;

        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("HtmlCodeStyles", GeneralGroupName, "Elements with textual content")]
        public LearnableEnumCodeStyleOption<XmlElementFormatting> ElementsPlainTextualContentFormattingOption = XmlElementFormatting.PreserveManual;

        /// <summary>
        /// The list initializer is converted through XmlElementsExclusionsCodeStyleOption's
        /// implicit operator, which wraps this list directly. Because equality ignores order,
        /// reordering these tag names does not change comparison results. AllowEmptyPreview is true
        /// for this option.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("HtmlCodeStyles", GeneralGroupName, "Keep elements on a single line:", AllowEmptyPreview = true)]
        public XmlElementsExclusionsCodeStyleOption ExclusionsOption = new List<StringSettingsOption>(){
            "abbr", "acronym", "b", "bdo", "br", "cite", "em", "i", "img", "q", "samp",
            "small", "span", "strong", "sub", "sup", "textarea", "var" };
    }
}
