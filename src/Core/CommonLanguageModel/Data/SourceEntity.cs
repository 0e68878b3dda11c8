using System.Runtime.Serialization;

namespace Telerik.JustCode.CommonLanguageModel.Data
{
    /// <summary>
    /// An entity of the code that the engine reports (a namespace, type, member, a result line ...):
    /// its kind and name, where its identifier stands, its project, and the type and member that
    /// contain it. Two entities are equal when they have the same kind, name, file and identifier span.
    /// </summary>
    [DataContract]
    public class SourceEntity
    {
        [DataMember]
        public SourceEntityKind Kind { get; set; }

        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// The name of the namespace or type that contains the entity.
        /// </summary>
        [DataMember]
        public string ContainerName { get; set; }

        [DataMember]
        public SourceEntityKind ContainerKind { get; set; }

        [DataMember]
        public string FullName { get; set; }

        [DataMember]
        public FilePath Filepath { get; set; }

        [DataMember]
        public CodeSpan IdentifierSpan { get; set; }

        /// <summary>
        /// The name of the entity's project.
        /// </summary>
        [DataMember]
        public string Project { get; set; }

        /// <summary>
        /// The type that contains the entity, or the entity itself when it is a type; null outside types.
        /// </summary>
        [DataMember]
        public SourceEntity ClassTypeEntity { get; set; }

        /// <summary>
        /// The member that contains the entity; null outside members.
        /// </summary>
        [DataMember]
        public SourceEntity MemberEntity { get; set; }

        [DataMember]
        public bool IsPublic { get; set; }

        [DataMember]
        public bool IsProtected { get; set; }

        [DataMember]
        public bool IsPrivate { get; set; }

        [DataMember]
        public bool IsInternal { get; set; }

        public string FullFileName
        {
            get { return this.Filepath.Path; }
        }

        public string FileName
        {
            get { return this.Filepath.FileName; }
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as SourceEntity);
        }

        public bool Equals(SourceEntity other)
        {
            return other != null && other.GetType() == this.GetType() && other.Kind == this.Kind && other.Name == this.Name
                && other.Filepath.Equals(this.Filepath) && other.IdentifierSpan == this.IdentifierSpan;
        }

        public override int GetHashCode()
        {
            return (((int)this.Kind * 397) ^ (this.Name != null ? this.Name.GetHashCode() : 0)) ^ this.Filepath.GetHashCode() ^ this.IdentifierSpan.GetHashCode();
        }
    }
}
