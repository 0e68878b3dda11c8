/*
 * A serializable selection of a single file or folder node, identified only by its FilePath.
 */
using System.Runtime.Serialization;

namespace Telerik.JustCode.CommonLanguageModel
{
    [DataContract]
    public struct SolutionExplorerFileOrFolderSelection : ISelection
    {
        [DataMember]
        public FilePath FilePath;

        public SolutionExplorerFileOrFolderSelection(FilePath filePath)
        {
            this.FilePath = filePath;
        }
    }
}
