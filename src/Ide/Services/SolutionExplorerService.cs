/*
 * Reads and drives the Solution Explorer through the automation object. The tool window's
 * selection is read as hierarchy items, and each item's underlying object is wrapped so that
 * callers see a file path and a kind. Collapsing walks each selected item's whole subtree, and
 * locating runs the IDE's named command, with CanLocateCurrentDocument as the check to make first.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using EnvDTE;
using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// The Solution Explorer through the IDE's automation object: the selected hierarchy items,
    /// collapsing them, and the IDE's own command that selects the active document's item.
    /// </summary>
    [Export(typeof(ISolutionExplorerService))]
    public class SolutionExplorerService : ISolutionExplorerService
    {
        private const string SyncWithActiveDocumentCommand = "SolutionExplorer.SyncWithActiveDocument";

        private readonly DTE applicationObject;

        [ImportingConstructor]
        public SolutionExplorerService(DTE applicationObject)
        {
            this.applicationObject = applicationObject;
        }

        public IEnumerable<ISelectedItem> GetCurrentlySelectedItems()
        {
            // ToList takes a snapshot, so later selection changes in the IDE do not alter the
            // returned items.
            return this.GetSelectedHierarchyItems().Select(item => (ISelectedItem)new SelectedItem(item.Object)).ToList();
        }

        public void CollapseSelected()
        {
            foreach (UIHierarchyItem item in this.GetSelectedHierarchyItems())
            {
                Collapse(item);
            }
        }

        public bool CanLocateCurrentDocument()
        {
            Document document = this.applicationObject.ActiveDocument;
            // A document opened outside any project has no project item, so there is nothing in
            // the tree to select.
            return document != null && document.ProjectItem != null;
        }

        public void LocateCurrentDocument()
        {
            this.applicationObject.ExecuteCommand(SyncWithActiveDocumentCommand);
        }

        private IEnumerable<UIHierarchyItem> GetSelectedHierarchyItems()
        {
            // The cast to DTE2 reaches the tool windows; the selection comes back as a plain
            // object, so a non-enumerable value gives no items and entries that are not hierarchy
            // items are skipped.
            var selected = ((EnvDTE80.DTE2)this.applicationObject).ToolWindows.SolutionExplorer.SelectedItems as IEnumerable;
            return selected != null ? selected.OfType<UIHierarchyItem>() : Enumerable.Empty<UIHierarchyItem>();
        }

        /// <summary>
        /// Children are collapsed before their parent, so every expanded node below a selected item
        /// is closed too, not only the item itself.
        /// </summary>
        private static void Collapse(UIHierarchyItem item)
        {
            foreach (UIHierarchyItem child in item.UIHierarchyItems)
            {
                Collapse(child);
            }

            item.UIHierarchyItems.Expanded = false;
        }

        sealed class SelectedItem : ISelectedItem
        {
            private readonly ProjectItem projectItem;
            private readonly Project project;

            public SelectedItem(object hierarchyObject)
            {
                // The object is a project item, a project or neither; with neither, FilePath is
                // FilePath.None and every predicate is false.
                this.projectItem = hierarchyObject as ProjectItem;
                this.project = hierarchyObject as Project;
            }

            public FilePath FilePath
            {
                get
                {
                    if (this.project != null)
                    {
                        // A project is given its own full name both as the path and as the
                        // containing project.
                        return new FilePath(this.project.FullName, this.project.FullName);
                    }

                    if (this.projectItem != null && this.projectItem.FileCount > 0)
                    {
                        Project containing = this.projectItem.ContainingProject;
                        // FileNames is indexed from 1 in the automation model, so this is the
                        // item's first file; an item with no containing project gets a null
                        // project.
                        return new FilePath(this.projectItem.FileNames[1], containing != null ? containing.FullName : null);
                    }

                    return FilePath.None;
                }
            }

            public bool IsPhysicalFile()
            {
                return this.projectItem != null && this.projectItem.Kind == Constants.vsProjectItemKindPhysicalFile;
            }

            public bool IsPhysicalFolder()
            {
                return this.projectItem != null && this.projectItem.Kind == Constants.vsProjectItemKindPhysicalFolder;
            }

            public bool IsSolutionItem()
            {
                return this.projectItem != null && this.projectItem.ContainingProject != null
                    && this.projectItem.ContainingProject.Kind == Constants.vsProjectKindSolutionItems;
            }

            public bool IsProject()
            {
                // The solution-items project is itself a project object but does not count as a
                // project here.
                return this.project != null && this.project.Kind != Constants.vsProjectKindSolutionItems;
            }
        }
    }
}
