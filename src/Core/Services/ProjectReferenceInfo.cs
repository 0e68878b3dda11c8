using System.Collections.Generic;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// The references of a project: assemblies, projects, and the files that its MSTest shadow items name.
    /// </summary>
    public class ProjectReferenceInfo
    {
        public ProjectReferenceInfo()
        {
            this.DllReferences = new List<SolutionDLLReference>();
            this.ProjectReferences = new List<SolutionProjectReference>();
            this.MsTestShadowReferences = new List<string>();
        }

        public List<SolutionDLLReference> DllReferences { get; private set; }

        public List<SolutionProjectReference> ProjectReferences { get; private set; }

        public List<string> MsTestShadowReferences { get; private set; }
    }
}
