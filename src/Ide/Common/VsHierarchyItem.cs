using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;

namespace Telerik.JustCode.Common
{
    /// <summary>
    /// An item of an IDE hierarchy (a project and its items).
    /// </summary>
    public class VsHierarchyItem
    {
        private readonly IVsHierarchy hierarchy;

        /// <param name="itemId">The item in the hierarchy; the project is the hierarchy's, whichever item.</param>
        public VsHierarchyItem(IVsHierarchy hierarchy, uint itemId)
        {
            this.hierarchy = hierarchy;
        }

        /// <summary>
        /// The automation object of the hierarchy's project; null when the hierarchy is no project.
        /// </summary>
        public EnvDTE.Project Project
        {
            get
            {
                object project;
                return ErrorHandler.Succeeded(this.hierarchy.GetProperty(VSConstants.VSITEMID_ROOT, (int)__VSHPROPID.VSHPROPID_ExtObject, out project)) ? project as EnvDTE.Project : null;
            }
        }
    }
}
