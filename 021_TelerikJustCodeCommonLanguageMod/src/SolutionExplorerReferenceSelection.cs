/*
 * A serializable selection of one reference node in a project, identified by the project name and
 * the reference name, both stored as given.
 */
using System.Runtime.Serialization;

namespace Telerik.JustCode.CommonLanguageModel
{
    [DataContract]
    public struct SolutionExplorerReferenceSelection : ISelection
    {
        [DataMember]
        public string ProjectName;

        [DataMember]
        public string ReferenceName;

        public SolutionExplorerReferenceSelection(string projectName, string referenceName)
        {
            this.ProjectName = projectName;
            this.ReferenceName = referenceName;
        }
    }
}
