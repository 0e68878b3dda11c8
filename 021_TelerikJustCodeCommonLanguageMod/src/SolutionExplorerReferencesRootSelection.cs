/*
 * A serializable selection of a project's references root node, stored as project name and
 * directory; SelectionContext treats it as distinct from a project selection.
 */
using System.Runtime.Serialization;

namespace Telerik.JustCode.CommonLanguageModel
{
    [DataContract]
    public struct SolutionExplorerReferencesRootSelection : ISelection
    {
        [DataMember]
        public string ProjectName;

        [DataMember]
        public string ProjectDirectory;

        public SolutionExplorerReferencesRootSelection(string projectName, string projectDirectory)
        {
            this.ProjectName = projectName;
            this.ProjectDirectory = projectDirectory;
        }
    }
}
