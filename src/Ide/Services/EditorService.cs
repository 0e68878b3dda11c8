/*
 * Reads and edits the IDE's open documents through its automation object and relays editor events
 * to listeners. The constructor subscribes to line changes, document opening and closing, and
 * solution changes. These raise FileModified, FileOpened and FileClosed, and keep the openFiles
 * map of OpenFile objects in step; the map is keyed by FilePath and guarded by a lock.
 * GetOpenFileByPath creates an OpenFile the first time it is asked for one and, on the UI thread,
 * the file's view, whose key and selection events are forwarded through this service. Spans use
 * 1-based lines and columns, with columns cut to their line's length.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using EnvDTE;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.TextManager.Interop;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.UserInterface.SolutionActions;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// The IDE's text editors through its automation object. The key events come from the open-file views, which the
    /// editor integration of the IDE version makes (IOpenFileViewProvider, a part of the open solution's container) for
    /// the editor views of the open files.
    /// </summary>
    [Export(typeof(IEditorService))]
    public class EditorService : IEditorService
    {
        private readonly DTE applicationObject;
        /// <summary>
        /// The automation event objects are held in fields for the service's lifetime; if such an
        /// event object is garbage-collected, its handlers stop being called.
        /// </summary>
        private readonly TextEditorEvents textEditorEvents;
        private readonly DocumentEvents documentEvents;
        /// <summary>
        /// Holds one OpenFile per path, shared by every caller of GetOpenFileByPath;
        /// SolutionModified re-keys entries when a file or project is renamed.
        /// </summary>
        private readonly Dictionary<FilePath, OpenFile> openFiles = new Dictionary<FilePath, OpenFile>();

        [ImportingConstructor]
        public EditorService(DTE applicationObject, ISolutionService solutionService)
        {
            this.applicationObject = applicationObject;
            this.textEditorEvents = applicationObject.Events.TextEditorEvents;
            this.textEditorEvents.LineChanged += this.TextEditorLineChanged;
            // Passing null subscribes to the events of all documents rather than a single one.
            this.documentEvents = applicationObject.Events.get_DocumentEvents(null);
            this.documentEvents.DocumentOpened += this.DocumentOpened;
            this.documentEvents.DocumentClosing += this.DocumentClosing;
            solutionService.SolutionModified += this.SolutionModified;
        }

        /// <summary>
        /// Asks the engine for the context of the selection when it changes in an open-file view.
        /// </summary>
        [Import(AllowDefault = true)]
        public ISelectionContextCommandAvailabilityHandler ContextHandler { get; set; }

        public event EventHandler<KeyboardInputEventArgs> KeyDownEvent;

        public event EventHandler<KeyDownEventArgs> SysKeyDownEvent;

        public event EventHandler<FilePathEventArgs> FileModified;

        public event EventHandler<FilePathEventArgs> FileOpened;

        public event EventHandler<FilePathEventArgs> FileClosed;

        public void OnKeyDown(KeyboardInputEventArgs args)
        {
            // The delegate is copied to a local, so a listener removed on another thread between
            // the null check and the call cannot cause a null call.
            var handler = this.KeyDownEvent;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        public void OnSysKeyDown(KeyDownEventArgs args)
        {
            var handler = this.SysKeyDownEvent;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        public string GetEditorFileContent(FilePath filePath)
        {
            TextDocument document = this.GetTextDocument(filePath);
            // Text from the start point to the end point is the whole buffer. The result is null,
            // not empty, when the file is not open as a text document.
            return document == null ? null : document.StartPoint.CreateEditPoint().GetText(document.EndPoint);
        }

        public string GetEditorFileContent(FilePath filePath, CodeSpan span)
        {
            TextDocument document = this.GetTextDocument(filePath);
            EditPoint start, end;
            // Returns the empty string when the file is not open or a line of the span lies
            // outside the document; columns past a line's end are cut to that end.
            return document != null && Points(document, span, out start, out end) ? start.GetText(end) : string.Empty;
        }

        public void ReplaceTextRegion(FilePath filePath, CodeSpan span, string text)
        {
            TextDocument document = this.GetTextDocument(filePath);
            EditPoint start, end;
            if (document != null && Points(document, span, out start, out end))
            {
                // The 0 asks for no replace options.
                start.ReplaceText(end, text, 0);
            }
        }

        public CurrentFileSelection GetCurrentFileSelection()
        {
            TextSelection selection = this.GetCurrentSelection();
            if (selection == null)
            {
                return null;
            }

            // The top and bottom points order the span whichever way the selection was made;
            // LineCharOffset is 1-based, as CodeSpan expects.
            var span = new CodeSpan(selection.TopPoint.Line, selection.TopPoint.LineCharOffset, selection.BottomPoint.Line, selection.BottomPoint.LineCharOffset);
            // The active point's virtual offset differs from its real one when the caret stands
            // past the end of its line.
            return new CurrentFileSelection(span, selection.Mode == vsSelectionMode.vsSelectionModeBox, selection.ActivePoint.VirtualCharOffset != selection.ActivePoint.LineCharOffset);
        }

        public IEnumerable<FilePath> GetOpenFilePaths()
        {
            // Only documents that have a text document object are listed. ToList copies the
            // result, so the automation collection is not enumerated after the method returns.
            return this.applicationObject.Documents.Cast<Document>().Where(d => d.Object("TextDocument") is TextDocument).Select(GetFilePath).ToList();
        }

        public IOpenFile GetOpenFileByPath(FilePath filePath)
        {
            if (this.GetTextDocument(filePath) == null)
            {
                return null;
            }

            OpenFile openFile;
            lock (this.openFiles)
            {
                // The entry is created under the lock, so callers asking at the same time share
                // one OpenFile. CreateOpenFileView is only handed over here, and OpenFile makes
                // its views later through it.
                if (!this.openFiles.TryGetValue(filePath, out openFile))
                {
                    this.openFiles[filePath] = openFile = new OpenFile(filePath, this.CreateOpenFileView);
                }
            }

            // Makes the view of the file's active editor view, so that its keys reach the listeners from now on; the
            // IDE's window frames are asked on its UI thread only.
            if (ThreadHelper.CheckAccess())
            {
                openFile.GetActiveView();
            }

            return openFile;
        }

        /// <summary>
        /// The view is made by the editor integration's maker of open-file views (IOpenFileViewProvider), a part of
        /// the open solution's container; none while no solution is open.
        /// </summary>
        private IOpenFileView CreateOpenFileView(OpenFile openFile, IVsTextView textView)
        {
            IJustCodeServiceContainer services = JustCodeApplication.Instance.ServiceContainer;
            // There is no container while no solution is open, and the provider may be missing; in
            // either case the file gets no view.
            IOpenFileViewProvider provider = services != null ? services.GetService<IOpenFileViewProvider>() : null;
            if (provider == null)
            {
                return null;
            }

            IOpenFileView view = provider.CreateOpenFileView(openFile, textView, JustCodeApplication.Instance);
            // Each view's events are relayed through this service, so listeners subscribe once
            // here rather than to every view.
            view.KeyDownEvent += (sender, e) => this.OnKeyDown(e);
            view.SysKeyDownEvent += (sender, e) => this.OnSysKeyDown(e);
            view.SelectionChanged += (sender, e) => this.OnSelectionChanged(openFile.FilePath);
            return view;
        }

        private void OnSelectionChanged(FilePath filePath)
        {
            TextSelection selection = this.GetCurrentSelection();
            // No context is requested without a document selection, or without an imported handler
            // (AllowDefault leaves it null when none is exported).
            if (selection != null && this.ContextHandler != null)
            {
                var span = new CodeSpan(selection.TopPoint.Line, selection.TopPoint.LineCharOffset, selection.BottomPoint.Line, selection.BottomPoint.LineCharOffset);
                this.ContextHandler.RequestContext(new SelectionContext(filePath, span, new Location(selection.ActivePoint.Line, selection.ActivePoint.LineCharOffset)));
            }
        }

        public string GetPathForFullname(string fullName)
        {
            Document document = this.GetDocument(fullName);
            // When the document is open, returns its own spelling of the name, since the match
            // ignores case; otherwise returns the name as given.
            return document != null ? document.FullName : fullName;
        }

        private Document GetDocument(string fullName)
        {
            return this.applicationObject.Documents.Cast<Document>()
                .FirstOrDefault(d => string.Equals(d.FullName, fullName, StringComparison.OrdinalIgnoreCase));
        }

        private TextDocument GetTextDocument(FilePath filePath)
        {
            Document document = this.GetDocument(filePath.Path);
            // Null for a file that is not open, or for one whose document has no text document
            // object.
            return document == null ? null : document.Object("TextDocument") as TextDocument;
        }

        /// <summary>
        /// The edit points of the span's ends, each cut to the text there is; false when the span starts after it.
        /// </summary>
        private static bool Points(TextDocument document, CodeSpan span, out EditPoint start, out EditPoint end)
        {
            start = Point(document, span.StartLine, span.StartColumn);
            end = Point(document, span.EndLine, span.EndColumn);
            return start != null && end != null;
        }

        private static EditPoint Point(TextDocument document, int line, int column)
        {
            // The line must lie between 1 and the document's last line, and the column must be at
            // least 1.
            if (line < 1 || line > document.EndPoint.Line || column < 1)
            {
                return null;
            }

            EditPoint point = document.CreateEditPoint();
            // Moves to the start of the line, then to its end to learn its end offset, and cuts
            // the column to that offset. On the line "abc" the end offset is 4, so column 99 lands
            // at 4, just after the "c".
            point.MoveToLineAndOffset(line, 1);
            point.EndOfLine();
            point.MoveToLineAndOffset(line, Math.Min(column, point.LineCharOffset));
            return point;
        }

        private void DocumentOpened(Document document)
        {
            var handler = this.FileOpened;
            if (handler != null)
            {
                handler(this, new FilePathEventArgs(GetFilePath(document)));
            }
        }

        private void DocumentClosing(Document document)
        {
            OpenFile openFile;
            lock (this.openFiles)
            {
                // Only the lookup runs under the lock; OnClosed and FileClosed run after it is
                // released.
                this.openFiles.TryGetValue(GetFilePath(document), out openFile);
            }

            if (openFile != null)
            {
                openFile.OnClosed();
            }

            var handler = this.FileClosed;
            if (handler != null)
            {
                handler(this, new FilePathEventArgs(GetFilePath(document)));
            }
        }

        /// <summary>
        /// The open file of a renamed item or project stays the one open file, with its views, under its new path and
        /// project.
        /// </summary>
        private void SolutionModified(List<ISolutionAction> actions, bool shouldReopenSolution)
        {
            lock (this.openFiles)
            {
                // The values are copied with ToList because entries are removed and added again
                // inside the loop.
                foreach (OpenFile openFile in this.openFiles.Values.ToList())
                {
                    string path = openFile.FilePath.Path;
                    string projectFullName = openFile.FilePath.ProjectFullName;
                    // Each rename action is applied in turn, so a path renamed twice in one batch
                    // ends at its latest name; OldNames and NewNames are paired by index.
                    foreach (ItemRenamedAction item in actions.OfType<ItemRenamedAction>())
                    {
                        int index = item.OldNames.FindIndex(name => string.Equals(name, path, StringComparison.OrdinalIgnoreCase));
                        path = index >= 0 ? item.NewNames[index] : path;
                    }

                    foreach (ProjectRenamedAction project in actions.OfType<ProjectRenamedAction>())
                    {
                        projectFullName = string.Equals(project.FullName, projectFullName, StringComparison.OrdinalIgnoreCase) ? project.NewFullName : projectFullName;
                    }

                    var filePath = new FilePath(path, projectFullName);
                    // Only files whose path or project changed are re-keyed. The same OpenFile
                    // object is kept, so its views and event subscriptions carry over.
                    if (filePath != openFile.FilePath)
                    {
                        this.openFiles.Remove(openFile.FilePath);
                        this.openFiles[filePath] = openFile;
                        openFile.FilePath = filePath;
                    }
                }
            }
        }

        private void TextEditorLineChanged(TextPoint startPoint, TextPoint endPoint, int hint)
        {
            // The point's parent is its text document, and that document's parent is the Document
            // that GetFilePath needs.
            FilePath filePath = GetFilePath(startPoint.Parent.Parent);
            OpenFile openFile;
            lock (this.openFiles)
            {
                this.openFiles.TryGetValue(filePath, out openFile);
            }

            // The version moves with each change of the editor's buffer once the file's buffer is registered.
            if (openFile != null && openFile.Buffer == null)
            {
                openFile.OnModified();
            }

            var handler = this.FileModified;
            if (handler != null)
            {
                handler(this, new FilePathEventArgs(filePath));
            }
        }

        public FilePath LastActivatedFile
        {
            // ActiveDocument is null when no document is open; GetFilePath then returns
            // FilePath.None.
            get { return GetFilePath(this.applicationObject.ActiveDocument); }
        }

        public FilePath GetCurrentFile()
        {
            Window window = this.applicationObject.ActiveWindow;
            // Only a document window counts; when a tool window is active, the result is
            // FilePath.None even if documents are open.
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
            // Opens the file in its text view if needed and activates it. The second move extends
            // the selection from the start to the end of the span.
            Window window = this.applicationObject.ItemOperations.OpenFile(filePath.Path, Constants.vsViewKindTextView);
            window.Activate();
            var selection = window.Document.Selection as TextSelection;
            if (selection != null)
            {
                selection.MoveToLineAndOffset(span.StartLine, span.StartColumn, false);
                selection.MoveToLineAndOffset(span.EndLine, span.EndColumn, true);
            }
        }

        private TextSelection GetCurrentSelection()
        {
            Window window = this.applicationObject.ActiveWindow;
            // Null for tool windows, for document windows without a document, and for documents
            // whose selection is not a text selection.
            if (window == null || window.Type != vsWindowType.vsWindowTypeDocument || window.Document == null)
            {
                return null;
            }

            return window.Document.Selection as TextSelection;
        }

        private static FilePath GetFilePath(Document document)
        {
            if (document == null)
            {
                return FilePath.None;
            }

            ProjectItem projectItem = document.ProjectItem;
            // A document without a project item or a containing project gets a null project name.
            string projectFullName = projectItem != null && projectItem.ContainingProject != null ? projectItem.ContainingProject.FullName : null;
            return new FilePath(document.FullName, projectFullName);
        }
    }
}
