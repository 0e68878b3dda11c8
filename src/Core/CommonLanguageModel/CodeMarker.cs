using System.Runtime.Serialization;

namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// A mark the engine puts on a span of a file: a problem, a hint or a metric, drawn by the IDE as
    /// its appearance says, with the text the appearance shows (such as a number).
    /// </summary>
    [DataContract]
    public class CodeMarker
    {
        public CodeMarker(FilePath filePath, CodeSpan codeSpan, CodeMarkerAppearance appearance, string description)
        {
            this.FilePath = filePath;
            this.CodeSpan = codeSpan;
            this.Appearance = appearance;
            this.Description = description;
        }

        [DataMember]
        public FilePath FilePath { get; private set; }

        [DataMember]
        public CodeSpan CodeSpan { get; private set; }

        [DataMember]
        public CodeMarkerAppearance Appearance { get; private set; }

        [DataMember]
        public string Description { get; private set; }

        /// <summary>
        /// What the appearance shows beside the span (the number of a metric); null when nothing.
        /// </summary>
        [DataMember]
        public string AppearanceData { get; set; }

        /// <summary>
        /// The marker group (rule) the marker belongs to.
        /// </summary>
        [DataMember]
        public string GroupID { get; set; }

        [DataMember]
        public string CommandIdentifier { get; set; }
    }
}
