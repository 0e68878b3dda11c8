using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// What MSBuild tells of the projects of the open solution: their properties, target framework and references.
    /// </summary>
    public interface IMsBuildSupport
    {
        /// <summary>
        /// The evaluated value of the project's property; null when the project is not loaded.
        /// </summary>
        string GetPropertyValue(string projectFullName, string property);

        /// <summary>
        /// Resolves the references of the projects in the background and keeps them for GetProjectReferenceInfo.
        /// </summary>
        Task BuildProjectsAsync(List<string> projectsToBuild, CancellationToken token);

        /// <summary>
        /// Forgets the references kept by BuildProjectsAsync.
        /// </summary>
        void InvalidateBuildCache();

        void GetTargetFrameworkInfo(string projectFullName, out string targetFrameworkIdentifier, out string targetFrameworkVersion, out string targetFrameworkProfile);

        /// <summary>
        /// The project's resolved assembly and project references.
        /// </summary>
        ProjectReferenceInfo GetProjectReferenceInfo(string projectFullName);
    }
}
