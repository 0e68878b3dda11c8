/*
 * Holds one HTML indentation option: aligning attributes by the first attribute. It defaults to
 * true and appears in the settings UI under "HtmlCodeStyles/Indentation".
 */
using System.Runtime.Serialization;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.CodeStyleSettings.Html
{
    [DataContract(Namespace = "")]
    public class HtmlFormatterIndentationSettings : IStandardDiffMergeStrategy
    {
        public const string IndentationGroupName = "Indentation";

        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("HtmlCodeStyles", IndentationGroupName, "Align attributes by first attribute")]
        public LearnableBoolCodeStyleOption AlignByFirstAttribute = true;
    }
}
