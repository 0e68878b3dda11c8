/*
 * A serializable selection of a project node, holding its name and directory as given; it is read
 * back through SelectionContext.IsSolutionExplorerProjectSelection.
 */
using System.Runtime.Serialization;

namespace Telerik.JustCode.CommonLanguageModel
{
    [DataContract]
    public struct SolutionExplorerProjectSelection : ISelection
    {
        [DataMember]
        public string ProjectName;

        [DataMember]
        public string ProjectDirectory;

        public SolutionExplorerProjectSelection(string projectName, string projectDirectory)
        {
            this.ProjectName = projectName;
            this.ProjectDirectory = projectDirectory;
        }
    }
}
