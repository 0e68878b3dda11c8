/*
 * Holds the XML page's one indentation option, aligning attributes under the first attribute,
 * which starts as true.
 */
using System.Runtime.Serialization;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.CodeStyleSettings.Xml
{
    [DataContract(Namespace = "")]
    public class XmlFormatterIndentationSettings : IStandardDiffMergeStrategy
    {
        /// <summary>
        /// This constant sets the UI group that the option below appears in on the "XmlCodeStyles"
        /// page.
        /// </summary>
        public const string IndentationGroupName = "Indentation";

        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("XmlCodeStyles", IndentationGroupName, "Align attributes by first attribute")]
        public LearnableBoolCodeStyleOption AlignByFirstAttribute = true;
    }
}
