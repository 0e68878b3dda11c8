using System.Runtime.Serialization;

namespace Telerik.JustCode.CommonLanguageModel.Data
{
    /// <summary>
    /// An element of the code as the engine shows it to the IDE: its kind and name, where its
    /// identifier is, what contains it and the project it belongs to. Two entities are equal when
    /// they name the same element at the same place.
    /// </summary>
    [DataContract]
    public class SourceEntity
    {
        [DataMember]
        public SourceEntityKind Kind { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public SourceEntityKind ContainerKind { get; set; }

        [DataMember]
        public string ContainerName { get; set; }

        [DataMember]
        public FilePath Filepath { get; set; }

        [DataMember]
        public CodeSpan IdentifierSpan { get; set; }

        [DataMember]
        public string Project { get; set; }

        [DataMember]
        public bool IsPublic { get; set; }

        [DataMember]
        public bool IsProtected { get; set; }

        [DataMember]
        public bool IsPrivate { get; set; }

        [DataMember]
        public bool IsInternal { get; set; }

        /// <summary>
        /// The class or type that holds the element.
        /// </summary>
        [DataMember]
        public SourceEntity ClassTypeEntity { get; set; }

        /// <summary>
        /// The member that holds the element.
        /// </summary>
        [DataMember]
        public SourceEntity MemberEntity { get; set; }

        public bool Equals(SourceEntity other)
        {
            return other != null && this.Kind == other.Kind && this.Name == other.Name && this.ContainerName == other.ContainerName
                && this.Filepath == other.Filepath && this.IdentifierSpan == other.IdentifierSpan;
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as SourceEntity);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = this.Kind.GetHashCode();
                hash = hash * 29 + (this.Name ?? string.Empty).GetHashCode();
                hash = hash * 29 + (this.ContainerName ?? string.Empty).GetHashCode();
                hash = hash * 29 + this.Filepath.GetHashCode();
                return hash * 29 + this.IdentifierSpan.GetHashCode();
            }
        }

        public override string ToString()
        {
            return this.Kind + " " + this.Name;
        }
    }
}
