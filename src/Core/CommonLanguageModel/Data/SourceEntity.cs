using System.Runtime.Serialization;

namespace Telerik.JustCode.CommonLanguageModel.Data
{
    /// <summary>
    /// An entity of the code as the user interface shows it: its name, its kind and its accessibility.
    /// </summary>
    [DataContract]
    public class SourceEntity
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public SourceEntityKind Kind { get; set; }

        [DataMember]
        public bool IsPublic { get; set; }

        [DataMember]
        public bool IsProtected { get; set; }

        [DataMember]
        public bool IsPrivate { get; set; }

        [DataMember]
        public bool IsInternal { get; set; }
    }
}
