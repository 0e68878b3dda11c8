using System.Collections.Generic;
using Microsoft.Build.Evaluation;
using Microsoft.Build.Execution;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// The targets to build of an MSBuild project. A target that depends on others is added as the targets it
    /// depends on, so that some of them can be left out (Remove); a target that depends on none is added itself.
    /// </summary>
    public class MsBuildProjectTargets
    {
        private readonly Project project;
        private readonly List<string> buildTargets = new List<string>();

        public MsBuildProjectTargets(Project project)
        {
            this.project = project;
        }

        public List<string> BuildTargets
        {
            get { return this.buildTargets; }
        }

        public MsBuildProjectTargets AddTarget(string target)
        {
            ProjectTargetInstance instance;
            string dependsOn = this.project.Targets.TryGetValue(target, out instance) ? this.project.ExpandString(instance.DependsOnTargets) : null;
            if (string.IsNullOrWhiteSpace(dependsOn))
            {
                this.buildTargets.Add(target);
                return this;
            }

            foreach (string dependency in dependsOn.Split(';'))
            {
                if (dependency.Trim().Length > 0)
                {
                    this.buildTargets.Add(dependency.Trim());
                }
            }

            return this;
        }

        public MsBuildProjectTargets Remove(string target)
        {
            this.buildTargets.RemoveAll(t => string.Equals(t, target, System.StringComparison.OrdinalIgnoreCase));
            return this;
        }
    }
}
