/*
 * Addresses one construct node as serializable engine data: the file path, language name, entity
 * ID, construct ID and the node ID within that construct's tree. It is a plain carrier with public
 * fields and no equality override, so two specifiers with identical fields are still distinct
 * objects to Equals.
 */
using System.Runtime.Serialization;
using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.CommonLanguageModel
{
    [DataContract]
    public class ConstructSpecifier: IEngineData
    {
        /// <summary>
        /// Gets the path to the file in which the marker belongs.
        /// </summary>
        [DataMember]
        public FilePath FilePath;

        /// <summary>
        /// Gets the name of the Language the marker belongs to.
        /// </summary>
        [DataMember]
        public string LanguageName;

        /// <summary>
        /// Gets the EntityID of the CodeProvider to which the marker belongs.
        /// </summary>
        [DataMember]
        public int EntityID;

        /// <summary>
        /// Gets the ConstructID which identiies the construct's data (id marker). 
        /// </summary>
        [DataMember]
        public long ConstructID;

        /// <summary>
        /// Gets the NodeID which identifies the marker within the construct's tree (CodeBlock,Construct, etc.).
        /// </summary>
        [DataMember]
        public int NodeID;

        /// <summary>
        /// Copies the five values as given, without checking any of them.
        /// </summary>
        public ConstructSpecifier(FilePath filePath, string languageName, int entityID, long constructID, int nodeID)
        {
            this.FilePath = filePath;
            this.LanguageName = languageName;
            this.EntityID = entityID;
            this.ConstructID = constructID;
            this.NodeID = nodeID;
        }
    }
}
