/*
 * A serializable selection of a solution folder, holding the project names and file paths under it
 * as two lists that are kept by reference, not copied.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Telerik.JustCode.CommonLanguageModel
{
    [DataContract]
    public struct SolutionExplorerSolutionFolderSelection : ISelection
    {
        [DataMember]
        public List<string> ProjectNames;
        [DataMember]
        public List<FilePath> Filepaths;

        public SolutionExplorerSolutionFolderSelection(List<string> projectNames, List<FilePath> filepaths)
        {
            this.ProjectNames = projectNames;
            this.Filepaths = filepaths;
        }
    }
}
