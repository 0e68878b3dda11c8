/*
 * Keeps, for one project-to-project reference, the referenced project's full name, its alias and
 * whether interop types are embedded and the output copied locally; each value is set once, in the
 * constructor.
 */
namespace Telerik.JustCode.Services
{
    /// <summary>
    /// A project's reference to another project of the solution.
    /// </summary>
    public class SolutionProjectReference
    {
        private readonly string projectFullName;
        private readonly string alias;
        private readonly bool embedInteropTypes;
        private readonly bool isCopyLocal;

        public SolutionProjectReference(string projectFullName, string alias, bool embedInteropTypes, bool isCopyLocal)
        {
            this.projectFullName = projectFullName;
            this.alias = alias;
            this.embedInteropTypes = embedInteropTypes;
            this.isCopyLocal = isCopyLocal;
        }
    }
}
