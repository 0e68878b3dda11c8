/*
 * Feeds the side stripe of one text view: it finds which open file the view shows, then hands out
 * that file's underlinings with their spans and line text, along with view metrics. The
 * constructor tries to resolve the open file at once. If the editor service does not know the file
 * yet, the model waits for FileOpened and only then subscribes to the underlinings manager.
 * Changes reported for other files are filtered out, so only changes for this view's file raise
 * UnderliningsChanged. Every public member catches and logs exceptions and returns a neutral
 * value, so stripe drawing is not interrupted, and Dispose removes both event subscriptions.
 */
namespace Telerik.JustCode.VS10Integration.Editor.InfoStripeBar
{
    using System;
    using System.Collections.Generic;

    using Microsoft.VisualStudio.Editor;
    using Microsoft.VisualStudio.Shell.Interop;
    using Microsoft.VisualStudio.Text.Editor;
    using Microsoft.VisualStudio.TextManager.Interop;

    using Telerik.JustCode.Application.Services;
    using Telerik.JustCode.Common;
    using Telerik.JustCode.CommonLanguageModel;
    using Telerik.JustCode.Services;
    using Telerik.JustCode.UserInterface.InfoStripeBar;

    internal class InfoStripeBarViewModel : IInfoStripeBarViewModel, IDisposable
    {
        #region Fields

        private readonly IEditorService editorService;

        private readonly IWpfTextView wpfTextView;

        private readonly IVsEditorAdaptersFactoryService adaptersFactory;

        /// <summary>
        /// Path built from the window's file name and its project's full name; it is compared
        /// against event paths to pick out this view's file.
        /// </summary>
        private FilePath filePath;

        /// <summary>
        /// Backing field for openFile property.
        /// </summary>
        private IOpenFile openFile;

        /// <summary>
        /// holds the UnderliningsManager which handle CodeCheck and color-identifier underlinings
        /// </summary>
        private readonly IUnderliningsManager underliningsManager;
        #endregion

        public InfoStripeBarViewModel(IEditorService editorService, IUnderliningsManager underliningsManager, IWpfTextView wpfTextView, IVsEditorAdaptersFactoryService adaptersFactory)
        {
            this.underliningsManager = underliningsManager;
            this.editorService = editorService;
            this.wpfTextView = wpfTextView;
            this.adaptersFactory = adaptersFactory;
            // Resolves the file now so the manager subscription is in place before the stripe
            // first asks for data; a null result is not an error, since the file may still arrive
            // through FileOpened.
            GetCurrentOpenFile();
        }

        public event EventHandler UnderliningsChanged;

        /// <summary>
        /// Exposes the manager's color-identifier group so the stripe can tell identifier
        /// highlights apart from the other groups in the dictionary from GetUnderlinings.
        /// </summary>
        public UnderliningGroup HighlightingGroup
        {
            get
            {
                return this.underliningsManager.ColorIdentifiersGroup;
            }
        }

        /// <summary>
        /// Keys are underlining groups, each mapped to that group's underlinings for this file;
        /// with no open file, or on any failure, an empty dictionary is returned instead.
        /// </summary>
        public Dictionary<UnderliningGroup, EditorUnderlining[]> GetUnderlinings()
        {
            try
            {
                // HasOpenFile may retry resolving the file, so a view created before its file was
                // known can start returning data here.
                if (this.HasOpenFile)
                {
                    return this.underliningsManager.FileGetAllUnderlinings(this.openFile.FilePath);
                }
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }

            return new Dictionary<UnderliningGroup, EditorUnderlining[]>();
        }

        public int LineCount
        {
            get
            {
                try
                {
                    return wpfTextView.TextSnapshot.LineCount;
                }
                catch (Exception exc)
                {
                    Logger.LogException(exc);
                }
                // Zero on failure lets the stripe treat the view as having no lines instead of the
                // exception reaching the drawing code.
                return 0;
            }
        }

        public int LineHeight
        {
            get
            {
                try
                {
                    // The cast truncates the fractional line height, so for example 15.96 becomes
                    // 15.
                    return (int)wpfTextView.LineHeight;
                }
                catch (Exception exc)
                {
                    Logger.LogException(exc);
                }
                return 0;
            }
        }

        public string GetLine(EditorUnderlining underlining)
        {
            try
            {
                int lineNumber = GetUnderliningCodeSpan(underlining).StartLine - 1;
                var textSnapshot = wpfTextView.TextSnapshot;
                // Rejects start lines outside the current snapshot, for example StartLine 0 gives
                // -1; such cases fall through to the empty string.
                if (lineNumber >= 0 && lineNumber < textSnapshot.LineCount)
                {
                    var line = textSnapshot.GetLineFromLineNumber(lineNumber);
                    if (line != null)
                    {
                        return line.GetText();
                    }
                }
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }
            return string.Empty;
        }

        public CodeSpan GetUnderliningCodeSpan(EditorUnderlining underlining)
        {
            try
            {
                return underliningsManager.GetUnderliningSpan(underlining);
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }
            // CodeSpan.None is the fallback when the manager cannot supply a span.
            return CodeSpan.None;
        }

        public void HighlightUnderlining(EditorUnderlining underlining)
        {
            try
            {
                this.editorService.HighlightRegion(this.openFile.FilePath, this.GetUnderliningCodeSpan(underlining));
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }
        }

        public void Dispose()
        {
            try
            {
                // Both handlers are detached whichever path GetCurrentOpenFile took, since either
                // subscription may exist.
                underliningsManager.UnderliningsChanged -= OnUnderliningsChanged;
                editorService.FileOpened -= EditorServiceFileOpened;
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }
        }

        public bool HasOpenFile
        {
            get
            {
                // Reading this property has side effects: while the file is still unknown, it runs
                // the whole lookup again.
                return GetCurrentOpenFile() != null;
            }
        }

        /// <summary>
        /// Gets the open file that is currently active in this editor.
        /// </summary>
        /// <returns>The open file that is currently active in this editor.</returns>
        private IOpenFile GetCurrentOpenFile()
        {
            try
            {
                // Once found, the file is cached, so the window lookup and the manager
                // subscription happen only on the first successful call.
                if (this.openFile == null)
                {
                    Logger.LogVerbose("InfoStripeBarViewModel10: Trying to get the current open file.");
                    // Walks from the WPF view to its legacy view adapter and on to its window
                    // frame, which carries the document's file name and owning hierarchy.
                    var textView = this.adaptersFactory.GetViewAdapter(this.wpfTextView);
                    if (textView != null)
                    {
                        IVsWindowFrame winFrame = textView.GetWindowFrame();
                        if (winFrame != null)
                        {
                            var windowHierarchy = winFrame.GetIVsHierarchy();
                            var fullName = winFrame.GetPropertyFileName();

                            if (windowHierarchy != null && fullName != null)
                            {
                                var vsHierarchyItem = new VsHierarchyItem(windowHierarchy, 0u);
                                // projectName stays null for windows whose hierarchy has no
                                // project, and the FilePath is built with it either way.
                                string projectName = null;
                                if (vsHierarchyItem.Project != null)
                                {
                                    projectName = vsHierarchyItem.Project.GetSafeFullName();
                                }

                                this.filePath = new FilePath(fullName, projectName);
                                Logger.LogVerbose("InfoStripeBarViewModel10: filePath: " + filePath);

                                if (this.editorService != null)
                                {
                                    this.openFile = this.editorService.GetOpenFileByPath(filePath);
                                    if (this.openFile != null)
                                    {
                                        // Subscribing only after the file is found keeps change
                                        // events away from a model that has no file.
                                        this.underliningsManager.UnderliningsChanged += this.OnUnderliningsChanged;
                                    }
                                    else
                                    {
                                        // The editor service does not know the file yet, so the
                                        // model waits for it to open; EditorServiceFileOpened
                                        // completes the setup.
                                        this.editorService.FileOpened -= EditorServiceFileOpened;
                                        this.editorService.FileOpened += EditorServiceFileOpened;

                                        Logger.LogVerbose("InfoStripeBarViewModel10: openFile is null.");
                                    }
                                }
                            }
                            else
                            {
                                if (windowHierarchy == null)
                                {
                                    Logger.LogVerbose("InfoStripeBarViewModel10: iVsHierachy is null.");
                                }

                                if (fullName == null)
                                {
                                    Logger.LogVerbose("InfoStripeBarViewModel10: fullName is null.");
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }

            return this.openFile;
        }

        private void EditorServiceFileOpened(object sender, FilePathEventArgs e)
        {
            // FileOpened is raised for every file, so only the path matching this view goes on.
            if (e.FilePath == filePath)
            {
                if (this.editorService != null)
                {
                    this.openFile = this.editorService.GetOpenFileByPath(e.FilePath);
                    if (openFile != null)
                    {
                        this.underliningsManager.UnderliningsChanged += this.OnUnderliningsChanged;
                        // Raises a change at once so the stripe draws underlinings that already
                        // exist for the newly opened file.
                        this.OnUnderliningsChanged(this, new UnderliningsChangedEventArgs(filePath));
                    }

                    // Unsubscribes after the first matching open, whether or not the lookup
                    // returned a file.
                    editorService.FileOpened -= EditorServiceFileOpened;
                }
            }
        }

        /// <summary>
        /// This method is called when CodeCheck has received underlinings
        /// </summary>
        /// <param name="sender">Who raised the event.</param>
        /// <param name="e">Event arguments.</param>
        private void OnUnderliningsChanged(object sender, UnderliningsChangedEventArgs e)
        {
            // The manager raises changes for all files; only those for this view's path are passed
            // on, without the path.
            if (e.FilePath == filePath)
            {
                if (this.UnderliningsChanged != null)
                {
                    this.UnderliningsChanged(this, EventArgs.Empty);
                }
            }
        }
    }
}
