using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// A project of the open solution over the IDE's automation object; its interop object is the
    /// project's hierarchy in the IDE's solution.
    /// </summary>
    internal sealed class DteProject : IProject
    {
        private readonly EnvDTE.Project project;

        public DteProject(EnvDTE.Project project)
        {
            this.project = project;
        }

        public object InteropObject
        {
            get
            {
                IVsHierarchy hierarchy = null;
                var solution = Package.GetGlobalService(typeof(SVsSolution)) as IVsSolution;
                if (solution != null)
                    solution.GetProjectOfUniqueName(this.project.UniqueName, out hierarchy);
                return hierarchy;
            }
        }
    }
}
