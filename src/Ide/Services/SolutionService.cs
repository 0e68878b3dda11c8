/*
 * Turns the IDE's automation events for the open solution into solution actions. The constructor
 * subscribes once to the solution and project-item event sources; each handler builds one action,
 * which Modified passes on alone through SolutionModified, while closing goes out through
 * SolutionClosed. Old paths that the events give only as names are rebuilt from the new path.
 * GetProjectByFullName searches the solution's projects, descending into solution folders, and
 * wraps the first match.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using EnvDTE;
using EnvDTE80;
using Telerik.JustCode.UserInterface.SolutionActions;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// The changes of the open solution from the IDE's automation events: closing, the solution renamed,
    /// projects removed or renamed, project items removed or renamed.
    /// </summary>
    [Export(typeof(ISolutionService))]
    public class SolutionService : ISolutionService
    {
        // The automation object drops its event sinks unless they are referenced.
        private readonly SolutionEvents solutionEvents;
        private readonly ProjectItemsEvents projectItemsEvents;
        private readonly DTE applicationObject;

        [ImportingConstructor]
        public SolutionService(DTE applicationObject)
        {
            this.applicationObject = applicationObject;
            this.solutionEvents = applicationObject.Events.SolutionEvents;
            this.solutionEvents.AfterClosing += this.AfterClosing;
            // SolutionFullName is read when the event fires, so it already gives the new name,
            // while the event's argument gives the old one.
            this.solutionEvents.Renamed += oldName => this.Modified(new SolutionRenamedAction { FullName = oldName, NewFullName = this.SolutionFullName });
            this.solutionEvents.ProjectRemoved += project => this.Modified(new ProjectRemovedAction { FullName = project.FullName });
            // The old path is rebuilt from the new path's folder and extension: Src\New.csproj
            // renamed from Old gives Src\Old.csproj.
            this.solutionEvents.ProjectRenamed += (project, oldName) => this.Modified(new ProjectRenamedAction
            {
                FullName = Path.Combine(Path.GetDirectoryName(project.FullName), oldName + Path.GetExtension(project.FullName)),
                NewFullName = project.FullName
            });

            this.projectItemsEvents = ((Events2)applicationObject.Events).ProjectItemsEvents;
            // FileNames is indexed from 1, so the action carries the item's first file.
            this.projectItemsEvents.ItemRemoved += item => this.Modified(new ItemRemovedAction { Items = new List<string> { item.FileNames[1] } });
            // The old name has no folder, so it is joined to the renamed item's folder: Src\B.cs
            // renamed from A.cs gives Src\A.cs.
            this.projectItemsEvents.ItemRenamed += (item, oldName) => this.Modified(new ItemRenamedAction
            {
                OldNames = new List<string> { Path.Combine(Path.GetDirectoryName(item.FileNames[1]), oldName) },
                NewNames = new List<string> { item.FileNames[1] }
            });
        }

        public event Action SolutionClosed;

        public event Action<List<ISolutionAction>, bool> SolutionModified;

        public string SolutionFullName
        {
            // Empty rather than null when the IDE has no solution object.
            get { return this.applicationObject.Solution != null ? this.applicationObject.Solution.FullName : string.Empty; }
        }

        public IProject GetProjectByFullName(string projectFullName)
        {
            foreach (Project project in this.applicationObject.Solution.Projects)
            {
                Project found = FindProject(project, projectFullName);
                if (found != null)
                    return new DteProject(found);
            }
            return null;
        }

        // Projects in solution folders are sub-projects of the folder's items.
        private static Project FindProject(Project project, string projectFullName)
        {
            // Items that hold no project give a null sub-project, which ends that branch.
            if (project == null)
                return null;
            if (string.Equals(project.FullName, projectFullName, StringComparison.OrdinalIgnoreCase))
                return project;
            // Only solution folders are searched further; any other project that does not match
            // has no nested projects to look at.
            if (project.Kind != ProjectKinds.vsProjectKindSolutionFolder)
                return null;
            foreach (ProjectItem item in project.ProjectItems)
            {
                Project found = FindProject(item.SubProject, projectFullName);
                if (found != null)
                    return found;
            }
            return null;
        }

        private void AfterClosing()
        {
            var handler = this.SolutionClosed;
            if (handler != null)
            {
                handler();
            }
        }

        private void Modified(ISolutionAction action)
        {
            var handler = this.SolutionModified;
            if (handler != null)
            {
                // Each event yields a list of one action, and the flag is always false from this
                // service.
                handler(new List<ISolutionAction> { action }, false);
            }
        }
    }
}
