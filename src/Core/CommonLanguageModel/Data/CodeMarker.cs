using System;
using System.Runtime.Serialization;

namespace Telerik.JustCode.CommonLanguageModel.Data
{
    /// <summary>
    /// A problem or hint that the engine marks in a file's code: the span it covers, the group it
    /// belongs to and how it appears. Two markers are equal when they mark the same span of the same
    /// file for the same group.
    /// </summary>
    [DataContract]
    public class CodeMarker : IEquatable<CodeMarker>
    {
        public CodeMarker(FilePath filePath, CodeSpan codeSpan, string groupID, CodeMarkerAppearance appearance)
        {
            this.FilePath = filePath;
            this.CodeSpan = codeSpan;
            this.GroupID = groupID;
            this.Appearance = appearance;
        }

        [DataMember]
        public FilePath FilePath { get; private set; }

        [DataMember]
        public CodeSpan CodeSpan { get; private set; }

        [DataMember]
        public string GroupID { get; private set; }

        [DataMember]
        public CodeMarkerAppearance Appearance { get; private set; }

        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// What the appearance shows beside the span (the number of a metric); null when nothing.
        /// </summary>
        [DataMember]
        public string AppearanceData { get; set; }

        [DataMember]
        public string CommandIdentifier { get; set; }

        public bool Equals(CodeMarker other)
        {
            return other != null && this.FilePath.Equals(other.FilePath) && this.CodeSpan == other.CodeSpan && this.GroupID == other.GroupID;
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as CodeMarker);
        }

        public override int GetHashCode()
        {
            return (this.FilePath.GetHashCode() * 397) ^ this.CodeSpan.GetHashCode() ^ (this.GroupID != null ? this.GroupID.GetHashCode() : 0);
        }
    }
}
