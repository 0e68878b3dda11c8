using System.ComponentModel.Composition;
using EnvDTE;
using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// The IDE's text editors through its automation object.
    /// </summary>
    [Export(typeof(IEditorService))]
    public class EditorService : IEditorService
    {
        readonly DTE applicationObject;

        [ImportingConstructor]
        public EditorService(DTE applicationObject)
        {
            this.applicationObject = applicationObject;
        }

        public FilePath LastActivatedFile
        {
            get { return GetFilePath(this.applicationObject.ActiveDocument); }
        }

        public FilePath GetCurrentFile()
        {
            Window window = this.applicationObject.ActiveWindow;
            return window != null && window.Type == vsWindowType.vsWindowTypeDocument ? GetFilePath(window.Document) : FilePath.None;
        }

        public CodeSpan GetCurrentFileSelectionSpan()
        {
            TextSelection selection = this.GetCurrentSelection();
            if (selection == null)
            {
                return CodeSpan.None;
            }

            return new CodeSpan(selection.TopPoint.Line, selection.TopPoint.LineCharOffset, selection.BottomPoint.Line, selection.BottomPoint.LineCharOffset);
        }

        public void HighlightRegion(FilePath filePath, CodeSpan span)
        {
            Window window = this.applicationObject.ItemOperations.OpenFile(filePath.Path, Constants.vsViewKindTextView);
            window.Activate();
            var selection = window.Document.Selection as TextSelection;
            if (selection != null)
            {
                selection.MoveToLineAndOffset(span.StartLine, span.StartColumn, false);
                selection.MoveToLineAndOffset(span.EndLine, span.EndColumn, true);
            }
        }

        TextSelection GetCurrentSelection()
        {
            Window window = this.applicationObject.ActiveWindow;
            if (window == null || window.Type != vsWindowType.vsWindowTypeDocument || window.Document == null)
            {
                return null;
            }

            return window.Document.Selection as TextSelection;
        }

        static FilePath GetFilePath(Document document)
        {
            if (document == null)
            {
                return FilePath.None;
            }

            ProjectItem projectItem = document.ProjectItem;
            string projectFullName = projectItem != null && projectItem.ContainingProject != null ? projectItem.ContainingProject.FullName : null;
            return new FilePath(document.FullName, projectFullName);
        }
    }
}
