/*
 * Reads MSBuild data for projects already loaded in the global project collection: property
 * values, target framework, and the project, DLL and MSTest shadow references a project uses.
 * References come from building a project instance with reference-resolution targets on one shared
 * BuildManager, then reading the resulting items. GetProjectReferenceInfo answers from a cache
 * first; only BuildProjectsAsync fills that cache, computing the listed projects on a background
 * thread and swapping in the new map on the UI scheduler, while InvalidateBuildCache empties it.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Build.Evaluation;
using Telerik.JustCode.Services;
using Telerik.JustCode.Common;
using System.ComponentModel.Composition;
using Microsoft.Build.Execution;
using System.Threading.Tasks;
using System.Threading;
using System.Reflection;
using Microsoft.Build.Exceptions;
using System.IO;
using System;

namespace Telerik.JustCode.VS10Integration.SolutionService
{
    [Export(typeof(IMsBuildSupport))]
    [PartMetadata("JustCodeCreationTimeMetadata", 2)]
    public class MsBuildSupportVS10 : IMsBuildSupport
    {
        /// <summary>
        /// Shared by every build this instance runs and also used as the lock that keeps those
        /// builds from overlapping.
        /// </summary>
        readonly BuildManager buildManager = new BuildManager("JustCode BuildManager");

        /// <summary>
        /// Returns null when no project with that path is loaded; a loaded project yields MSBuild's
        /// evaluated value, which is an empty string for an undefined property.
        /// </summary>
        public string GetPropertyValue(string projectFullName, string property)
        {
            Microsoft.Build.Evaluation.Project project = GetMSBuildProject(projectFullName);

            if (project != null)
            {
                return project.GetPropertyValue(property);
            }

            return null;
        }

        /// <summary>
        /// Keyed by project full name with case-sensitive comparison. BuildProjectsAsync replaces
        /// it wholesale and InvalidateBuildCache empties it; GetProjectReferenceInfo only reads it.
        /// </summary>
        Dictionary<string, ProjectReferenceInfo> projectToReferencesCache = new Dictionary<string, ProjectReferenceInfo>();

        /// <summary>
        /// Already cached projects are reused and unlisted ones drop out: with cache {A} and list
        /// [A, B], A is reused, B is built, and the new cache is {A, B}; with list [B] alone, A is
        /// lost.
        /// </summary>
        public Task BuildProjectsAsync(List<string> projectsToBuild, CancellationToken token)
        {
            return Task<Dictionary<string, ProjectReferenceInfo>>.Factory.StartNew(() =>
            {
                var result = new Dictionary<string, ProjectReferenceInfo>();
                foreach (var projectToBuild in projectsToBuild)
                {
                    // The continuation shares this token, so it is cancelled too and the old cache
                    // stays in place.
                    if (token.IsCancellationRequested)
                    {
                        result.Clear();
                        return new Dictionary<string, ProjectReferenceInfo>();
                    }

                    result[projectToBuild] = GetProjectReferenceInfo(projectToBuild);
                }

                return result;
            }, token, TaskCreationOptions.None, TaskScheduler.Default).
                ContinueWith(t =>
                {
                    // Wait rethrows a failure of the work task, faulting this continuation before
                    // the assignment, so a failed run keeps the previous cache.
                    t.Wait();
                    projectToReferencesCache = t.Result;
                }, token, TaskContinuationOptions.None, UIThreadScheduler.Instance);
        }

        public void InvalidateBuildCache()
        {
            projectToReferencesCache.Clear();
        }

        /// <summary>
        /// All outputs stay empty for an unloaded project; for a loaded one only the identifier
        /// gets a fallback, while version and profile may remain empty.
        /// </summary>
        public void GetTargetFrameworkInfo(string projectFullName, out string targetFrameworkIdentifier, out string targetFrameworkVersion, out string targetFrameworkProfile)
        {
            targetFrameworkIdentifier = string.Empty;
            targetFrameworkVersion = string.Empty;
            targetFrameworkProfile = string.Empty;

            Microsoft.Build.Evaluation.Project project = GetMSBuildProject(projectFullName);

            if (project != null)
            {
                targetFrameworkIdentifier = project.GetPropertyValue("TargetFrameworkIdentifier");
                if (string.IsNullOrEmpty(targetFrameworkIdentifier))
                {
                    targetFrameworkIdentifier = ".NETFramework";
                }

                targetFrameworkVersion = project.GetPropertyValue("TargetFrameworkVersion");
                targetFrameworkProfile = project.GetPropertyValue("TargetFrameworkProfile");
            }
        }

        /// <summary>
        /// A cache miss builds the info now without storing it. An empty ProjectReferenceInfo comes
        /// back when the project is not loaded, no instance can be created, or the build fails.
        /// </summary>
        public ProjectReferenceInfo GetProjectReferenceInfo(string projectFullName)
        {
            if (projectToReferencesCache.ContainsKey(projectFullName))
            {
                return projectToReferencesCache[projectFullName];
            }

            var msBuildProject = GetMSBuildProject(projectFullName);

            var referenceInfo = new ProjectReferenceInfo();
            if (msBuildProject != null)
            {
                Microsoft.Build.Execution.ProjectInstance projectInstace = CreateProjectInstanceSafely(msBuildProject);

                if (projectInstace != null && BuildProjectInstance(msBuildProject, projectInstace))
                {
                    // AddDeletedBinDllReferences skips names already in DllReferences, so it must
                    // run after AddDllReferences.
                    AddProjectReferences(projectInstace, projectFullName, referenceInfo);
                    AddDllReferences(projectInstace, referenceInfo);
                    AddMsTestShadowReferences(projectInstace, referenceInfo);
                    AddDeletedBinDllReferences(projectInstace, referenceInfo);
                }
            }

            return referenceInfo;
        }

        /// <summary>
        /// If the normal attempt throws and evaluation was not already skipped, retries once with
        /// SkipEvaluation on, and the finally block turns it off again so the shared Project is
        /// left as found. Returns null when both attempts fail.
        /// </summary>
        private Microsoft.Build.Execution.ProjectInstance CreateProjectInstanceSafely(Microsoft.Build.Evaluation.Project msBuildProject)
        {
            try
            {
                return msBuildProject.CreateProjectInstance();
            }
            catch (InvalidProjectFileException ex)
            {
                Logger.LogSilently(ex);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }

            if (!msBuildProject.SkipEvaluation)
            {
                try
                {
                    msBuildProject.SkipEvaluation = true;
                    return msBuildProject.CreateProjectInstance();
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                }
                finally
                {
                    msBuildProject.SkipEvaluation = false;
                }
            }
            
            return null;
        }

        /// <summary>
        /// ReferencePath items are the references resolved by the build; each becomes one
        /// SolutionDLLReference.
        /// </summary>
        private void AddDllReferences(Microsoft.Build.Execution.ProjectInstance projectInstance, ProjectReferenceInfo referenceInfo)
        {
            foreach (var referecne in projectInstance.GetItems("ReferencePath"))
            {
                // Version parts come from FusionName first, then from the assembly file, then from
                // the file name.
                string fusionName = referecne.GetMetadataValue("FusionName");
                string version = null, version2 = null, version3 = null;

                Telerik.JustCode.Services.StrongNameParser.ParseStrongName(fusionName, ref version, ref version2, ref version3);
                string hintPath = referecne.GetMetadataValue("HintPath");
                // Strips spaces, quotes and backslashes at both ends, so a quoted ..\lib\Foo.dll
                // loses its quotes; the result drives the copy-local default.
                hintPath = hintPath.Trim(' ', '"', '\\');
                var isPrivate = IsDllReferenceCopyLocal(referecne.GetMetadataValue("Private"), hintPath);

                bool embedInteropTypes = false;
                var embedInteropTypesStr = referecne.GetMetadataValue("EmbedInteropTypes");
                if (!string.IsNullOrEmpty(embedInteropTypesStr))
                {
                    bool.TryParse(embedInteropTypesStr, out embedInteropTypes);
                }

                if (string.IsNullOrEmpty(version))
                {
                    AssemblyName assemblyName;
                    if (TryGetAssemblyName(referecne.EvaluatedInclude, out assemblyName))
                    {
                        Telerik.JustCode.Services.StrongNameParser.ParseStrongName(assemblyName.FullName, ref version, ref version2, ref version3);
                    }
                    else
                    {
                        // For example, C:\lib\Foo.dll gives Foo.
                        version = GetReferenceNameFromFullPath(referecne.EvaluatedInclude);
                    }
                }

                var fullPath = referecne.EvaluatedInclude;
                if (!Path.IsPathRooted(referecne.EvaluatedInclude))
                {
                    fullPath = Path.Combine(projectInstance.Directory, referecne.EvaluatedInclude);
                }

                // Only a name equal to mscorlib, ignoring case, is marked as the system assembly.
                bool isSystem = string.Equals(version, "mscorlib", StringComparison.OrdinalIgnoreCase);

                referenceInfo.DllReferences.Add(new SolutionDLLReference(version, version2, version3, fullPath, GetAlias(referecne.GetMetadataValue("Aliases")), embedInteropTypes, isPrivate, false, isSystem, false));
            }
        }

        /// <summary>
        /// Only Shadow items that exist on disk are added; Path.Combine keeps an already rooted
        /// include unchanged.
        /// </summary>
        private void AddMsTestShadowReferences(Microsoft.Build.Execution.ProjectInstance projectInstance, ProjectReferenceInfo referenceInfo)
        {
            var folder = projectInstance.Directory;
            foreach (var item in projectInstance.GetItems("Shadow"))
            {
                var fullPath = Path.Combine(folder, item.EvaluatedInclude);
                if (File.Exists(fullPath))
                {
                    referenceInfo.MsTestShadowReferences.Add(fullPath);
                }
            }
        }

        private string GetReferenceNameFromFullPath(string referenceFullPath)
        {
            // System.dll, etc
            var res = Path.GetFileNameWithoutExtension(referenceFullPath);
            return res;
        }

        /// <summary>
        /// Any exception, such as a missing file or a non-assembly, yields false with a null name.
        /// </summary>
        private bool TryGetAssemblyName(string referenceFullPath, out AssemblyName assemblyName)
        {
            assemblyName = null;

            try
            {
                assemblyName = AssemblyName.GetAssemblyName(referenceFullPath);

                return true;
            }
            catch { }

            return false;
        }

        private void AddProjectReferences(Microsoft.Build.Execution.ProjectInstance projectInstance, string projectFullName, ProjectReferenceInfo referenceInfo)
        {
            // mark references in collections
            foreach (var projectReference in projectInstance.GetItems("ProjectReference"))
            {
                referenceInfo.ProjectReferences.Add(GetProjectReference(projectReference, projectFullName));
            }
        }

        /// <summary>
        /// Adds Reference items the build left unresolved, if their HintPath ends in .dll
        /// (case-sensitive); each gets the hint path joined to the project directory and no version
        /// parts.
        /// </summary>
        private void AddDeletedBinDllReferences(Microsoft.Build.Execution.ProjectInstance projectInstance, ProjectReferenceInfo referenceInfo)
        {
            HashSet<string> names = new HashSet<string>(referenceInfo.DllReferences.Select(x => x.Name));

            foreach (var referecne in projectInstance.GetItems("Reference"))
            {
                var name = ExtractName(referecne.EvaluatedInclude);
                if (!names.Contains(name))
                {
                    var hintPath = referecne.GetMetadataValue("HintPath");
                    if (!string.IsNullOrEmpty(hintPath) && hintPath.EndsWith(".dll"))
                    {
                        referenceInfo.DllReferences.Add(new SolutionDLLReference(name, null, null, Path.Combine(projectInstance.Directory, hintPath), null, false, true, false, false, false));
                    }
                }
            }
        }

        private string ExtractName(string referenceEvaluatedInclude)
        {
            var indexOfComa = referenceEvaluatedInclude.IndexOf(',');
            if (indexOfComa < 0)
            {
                return referenceEvaluatedInclude;
            }

            return referenceEvaluatedInclude.Substring(0, indexOfComa);
        }

        /// <summary>
        /// Returns true only for an overall Success result; any exception is logged and gives
        /// false.
        /// </summary>
        bool BuildProjectInstance(Microsoft.Build.Evaluation.Project project, Microsoft.Build.Execution.ProjectInstance projectInstace)
        {
            try
            {
                var projectTargets = new MsBuildProjectTargets(project);
                projectTargets.
                    AddTarget("ResolveReferences").
                    Remove("ResolveProjectReferences").
                    Remove("ResolveTestReferences");

                BuildParameters buildParameters = new BuildParameters(project.ProjectCollection);
                BuildRequestData data = new BuildRequestData(projectInstace, projectTargets.BuildTargets.ToArray());
                BuildResult result;
                bool taken = false;
                try
                {
                    // The taken flag ensures the finally block releases the lock only if it was
                    // acquired.
                    Monitor.Enter(buildManager, ref taken);
                    result = buildManager.Build(buildParameters, data);
                    // A result carrying an exception is logged and the build runs once more; the
                    // second result is used whatever it holds.
                    if (result.Exception != null)
                    {
                        Logger.LogSilently(result.Exception, "Exception while build project instance of project " + projectInstace.FullPath);
                        result = buildManager.Build(buildParameters, data);
                    }
                }
                finally
                {
                    if (taken)
                    {
                        Monitor.Exit(buildManager);
                    }
                }

                bool success = result.OverallResult == BuildResultCode.Success;

                return success;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }

            return false;
        }

        /// <summary>
        /// The path is normalized only when the file exists: from C:\s\A\A.csproj, ..\B\B.csproj
        /// becomes C:\s\B\B.csproj; otherwise the include stays as written.
        /// </summary>
        private SolutionProjectReference GetProjectReference(ProjectItemInstance item, string projectFullName)
        {
            string projectFullDirectory = Directory.GetParent(projectFullName).FullName;
            string include = item.EvaluatedInclude;

            if (Path.IsPathRooted(include))
            {
                if (File.Exists(include))
                {
                    include = Path.GetFullPath(include);
                }
            }
            else
            {
                string fullPath = Path.Combine(projectFullDirectory, include);
                if (File.Exists(fullPath))
                {
                    include = Path.GetFullPath(fullPath);
                }
            }

            bool isCopyLocal = IsProjectReferenCopyLocal(item.GetMetadataValue("Private"));

            return new SolutionProjectReference(include, GetAlias(item.GetMetadataValue("Aliases")),
                false, isCopyLocal);
        }

        /// <summary>
        /// Never loads from disk; returns the first loaded match, or null when none exists or the
        /// lookup throws.
        /// </summary>
        private Microsoft.Build.Evaluation.Project GetMSBuildProject(string projectFullName)
        {
            try
            {
                var maybeFoundedProjects = ProjectCollection.GlobalProjectCollection.GetLoadedProjects(projectFullName);

                if (maybeFoundedProjects != null)
                {
                    return maybeFoundedProjects.FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }

            return null;
        }

        private string ResolveReferencePath(string referenceName, string projectFullName, Dictionary<string, string> contentFiles, string hintPath)
        {
            string projectFullDirectory = Directory.GetParent(projectFullName).FullName;

            if (!string.IsNullOrEmpty(hintPath))
            {
                if (Path.IsPathRooted(hintPath))
                {
                    if (File.Exists(hintPath) && Path.GetFileNameWithoutExtension(hintPath).ToUpper() == referenceName.ToUpper())
                    {
                        return Path.GetFullPath(hintPath);
                    }
                }
                else
                {
                    string fullPath = Path.Combine(projectFullDirectory, hintPath);
                    if (File.Exists(fullPath) && Path.GetFileNameWithoutExtension(fullPath).ToUpper() == referenceName.ToUpper())
                    {
                        return Path.GetFullPath(fullPath);
                    }
                }
            }

            string resolvedPath;
            if (contentFiles.TryGetValue(referenceName, out resolvedPath))
            {
                return resolvedPath;
            }

            return null;
        }

        /// <summary>
        /// An empty Private means copy-local exactly when a hint path exists; otherwise only true,
        /// ignoring case, counts, so False or 1 give false.
        /// </summary>
        private static bool IsDllReferenceCopyLocal(string isprivate, string hintPath)
        {
            if (string.IsNullOrEmpty(isprivate))
            {
                // default 'true' if there is hintpath and 'false' if not.
                return !string.IsNullOrEmpty(hintPath);
            }
            else
            {
                return isprivate.Equals("true", StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// An empty Private defaults to copy-local.
        /// </summary>
        private static bool IsProjectReferenCopyLocal(string isprivate)
        {
            if (string.IsNullOrEmpty(isprivate))
            {
                return true;
            }
            else
            {
                return isprivate.Equals("true", StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Only an empty string or exactly global becomes null; Global or global,Foo stay
        /// unchanged.
        /// </summary>
        private static string GetAlias(string aliases)
        {
            if (aliases == "")
            {
                aliases = null;
            }
            if (aliases == "global")
            {
                aliases = null;
            }

            return aliases;
        }
    }
}
