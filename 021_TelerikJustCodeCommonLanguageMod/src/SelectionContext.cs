/*
 * Carries what the user had selected when a command ran, as a serializable list of ISelection
 * values plus a fresh Guid for each context. All constructors funnel into the single-selection
 * constructor. They wrap editor details in an EditorSelection, or use NoSelection when nothing is
 * given. Callers then ask one Is method per selection kind. Each succeeds only when the list holds
 * exactly one selection of that exact struct type, and copies its fields to the out parameters;
 * otherwise it fills them with None, zero or null and returns false.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Telerik.JustCode.CommonLanguageModel
{
    [DataContract]
    public class SelectionContext
    {
        /// <summary>
        /// Set from Guid.NewGuid in every constructor chain, so two contexts built from the same
        /// selection still differ.
        /// </summary>
        [DataMember]
        public Guid Identifier;

        /// <summary>
        /// Public and mutable; adding a second entry makes every Is method return false.
        /// </summary>
        [DataMember]
        public List<ISelection> Selections;

        /// <summary>
        /// Offset and length are passed as -1 here, unlike EditorSelection's own short
        /// constructors, which use 0, so callers reading them must expect -1.
        /// </summary>
        public SelectionContext(FilePath filePath, CodeSpan selection)
            : this(filePath, selection, -1, -1)
        { }

        public SelectionContext(ISelection selection)
        {
            Identifier = Guid.NewGuid();
            Selections = new List<ISelection> { selection };
        }

        /// <summary>
        /// Without a caret argument, EditorSelection places the caret at the end of the selection.
        /// </summary>
        public SelectionContext(FilePath filepath, CodeSpan selection, int offset, int length)
            : this(new EditorSelection(filepath, selection, offset, length))
        {
        }

        public SelectionContext(FilePath filepath, CodeSpan selection, Location caretPosition)
            : this(new EditorSelection(filepath, selection, -1, -1, caretPosition))
        {
        }

        public SelectionContext(FilePath filepath, CodeSpan selection, int offset, int length, Location caretPosition)
            : this(new EditorSelection(filepath, selection, offset, length, caretPosition))
        {
        }

        public SelectionContext()
            : this(new NoSelection())
        {
        }

        /// <summary>
        /// Returns null when the list is empty, holds several items, or holds a single item of a
        /// different struct type; an is test on a boxed struct matches only that exact type.
        /// </summary>
        private S? GetSingleSelection<S>() where S : struct, ISelection
        {
            if (Selections.Count != 1)
                return null;

            if (!(this.Selections[0] is S))
                return null;

            return (S)Selections[0];
        }

        /// <summary>
        /// Out values come straight from the stored EditorSelection, whose span was already passed
        /// through Invert if it was inverted.
        /// </summary>
        public bool IsEditorSelection(out FilePath filepath, out CodeSpan selection)
        {
            var editorSelection = GetSingleSelection<EditorSelection>();
            if (editorSelection == null)
            {
                filepath = FilePath.None;
                selection = CodeSpan.None;
                return false;
            }

            filepath = editorSelection.Value.FilePath;
            selection = editorSelection.Value.Selection;
            return true;
        }

        /// <summary>
        /// On failure, offset and length are both 0, which looks the same as a real zero-length
        /// selection at offset 0; only the return value tells them apart.
        /// </summary>
        public bool IsEditorSelection(out FilePath filepath, out CodeSpan selection, out int offset, out int length)
        {
            var editorSelection = GetSingleSelection<EditorSelection>();
            if (editorSelection == null)
            {
                filepath = FilePath.None;
                selection = CodeSpan.None;
                offset = length = 0;
                return false;
            }

            filepath = editorSelection.Value.FilePath;
            selection = editorSelection.Value.Selection;
            offset = editorSelection.Value.Offset;
            length = editorSelection.Value.Length;
            return true;
        }

        /// <summary>
        /// On failure, caretPosition is Location.None, which fails Location.Exists.
        /// </summary>
        public bool IsEditorSelectionWithCaretPosition(out FilePath filepath, out CodeSpan selection, out Location caretPosition)
        {
            var editorSelection = GetSingleSelection<EditorSelection>();
            if (editorSelection == null)
            {
                filepath = FilePath.None;
                selection = CodeSpan.None;
                caretPosition = Location.None;
                return false;
            }

            filepath = editorSelection.Value.FilePath;
            selection = editorSelection.Value.Selection;
            caretPosition = editorSelection.Value.CaretPosition;
            return true;
        }

        public bool IsSolutionExplorerFileOrFolderSelection(out FilePath filepath)
        {
            var solutionExplorerSelection = GetSingleSelection<SolutionExplorerFileOrFolderSelection>();
            if (solutionExplorerSelection == null)
            {
                filepath = FilePath.None;
                return false;
            }

            filepath = solutionExplorerSelection.Value.FilePath;
            return true;
        }

        /// <summary>
        /// Has no out data; only the kind of the single selection matters.
        /// </summary>
        public bool IsSolutionExplorerSolutionSelection()
        {
            return GetSingleSelection<SolutionExplorerSolutionSelection>() != null;
        }

        public bool IsSolutionExplorerReferenceSelection(out string projectName, out string referenceName)
        {
            var solutionExplorerSelection = GetSingleSelection<SolutionExplorerReferenceSelection>();
            if (solutionExplorerSelection == null)
            {
                projectName = null;
                referenceName = null;
                return false;
            }

            projectName = solutionExplorerSelection.Value.ProjectName;
            referenceName = solutionExplorerSelection.Value.ReferenceName;
            return true;
        }

        /// <summary>
        /// Has the same shape as the references-root check below but tests a different struct, so a
        /// project node and its references node never match each other.
        /// </summary>
        public bool IsSolutionExplorerProjectSelection(out string projectName, out string projectDirectory)
        {
            var solutionExplorerSelection = GetSingleSelection<SolutionExplorerProjectSelection>();
            if (solutionExplorerSelection == null)
            {
                projectName = null;
                projectDirectory = null;
                return false;
            }

            projectName = solutionExplorerSelection.Value.ProjectName;
            projectDirectory = solutionExplorerSelection.Value.ProjectDirectory;
            return true;
        }

        public bool IsSolutionExplorerReferencesRootSelection(out string projectName, out string projectDirectory)
        {
            var solutionExplorerSelection = GetSingleSelection<SolutionExplorerReferencesRootSelection>();
            if (solutionExplorerSelection == null)
            {
                projectName = null;
                projectDirectory = null;
                return false;
            }

            projectName = solutionExplorerSelection.Value.ProjectName;
            projectDirectory = solutionExplorerSelection.Value.ProjectDirectory;
            return true;
        }

        /// <summary>
        /// Returns the selection's own lists, not copies, so changes the caller makes show up in
        /// this context.
        /// </summary>
        public bool IsSolutionExplorerSolutionFolderSelection(out List<string> projectNames, out List<FilePath> filepaths)
        {
            var solutionExplorerSelection = GetSingleSelection<SolutionExplorerSolutionFolderSelection>();
            if (solutionExplorerSelection == null)
            {
                projectNames = null;
                filepaths = null;
                return false;
            }

            projectNames = solutionExplorerSelection.Value.ProjectNames;
            filepaths = solutionExplorerSelection.Value.Filepaths;
            return true;
        }
    }
}
