/*
 * Base for editor taggers that turn JustCode underlinings for one text buffer into tag spans.
 * Setup is lazy: EnsureInitializedAndJcRunning is called by the shown subclass's constructor and
 * by each GetTags. If the application is started, it wires the services, finds the open file whose
 * path matches the buffer's document, and subscribes to underlining, settings and application
 * start/stop events. On success it calls the subclass's RefreshAllTags and raises TagsChanged for
 * the whole buffer. Subclasses supply providers through InitializeTagProviders and rebuild their
 * tags with GetUnderlinings and GetSnapshotSpanForUnderlining. CleanUp reverses the wiring so a
 * later call can start over, while CleanResources tears down once and for good.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.BaseClassLibraryExtensions;
using Telerik.JustCode.Common;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Tagging;
using Telerik.JustCode.Services;
using Telerik.JustCode.Services.EditorExtensions;
using Telerik.JustCode.Settings;
using Telerik.JustCode.CommonLanguageModel;
using System.Linq;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
    public abstract class JcTaggerBase
    {
        #region fields
        /// <summary>
        /// Set only by CleanResources; once true, GetTags yields nothing because textBuffer has
        /// been nulled.
        /// </summary>
        protected bool cleaned;
        protected ITextBuffer textBuffer;
        protected IOpenFile openFile;
        protected IEnumerable<IJustCodeTagProvider> tagProviders;

        /// <summary>
        /// Read from the buffer's properties inside GetFilePath; it holds the rename subscription
        /// that CleanUp removes.
        /// </summary>
        private ITextDocument textDocument;
        /// <summary>
        /// Path in the editor service's form; null or empty means it is not resolved yet, so
        /// GetFilePath will look it up again.
        /// </summary>
        private string cachedFilePath;
        private OpenFileVersionToTextSnapshotVersionMatcher versionMatcher;
        private IEditorService editorService;
        private IUnderliningsManager underliningsManager;
        /// <summary>
        /// True only between a successful TryInitialize and the next CleanUp; the stop handler
        /// leaves it set.
        /// </summary>
        protected bool initialized;

        private ISettingsService settingsService;

        #endregion

        #region .ctor
        public JcTaggerBase(ITextBuffer textBuffer)
        {
            Argument.MustNotBeNull(textBuffer, "textBuffer");

            this.textBuffer = textBuffer;
        }
        #endregion

        #region properties
        public ITextBuffer TextBuffer
        {
            get { return textBuffer; }
        }
        #endregion

        #region protected methods
        /// <summary>
        /// Has three outcomes: false when the application is not started (tearing down if it was
        /// initialized), true at once if already initialized, otherwise the result of a fresh
        /// TryInitialize.
        /// </summary>
        protected bool EnsureInitializedAndJcRunning()
        {
            if (!JustCodeApplication.Instance.IsApplicationStarted)
            {
                if (initialized)
                {
                    CleanUp();
                }

                return false;
            }

            if (initialized)
            {
                return true;
            }

            initialized = TryInitialize();

            if (initialized)
            {
                // Tags are rebuilt before the event is raised, so an editor that re-queries on
                // TagsChanged sees the filled collection.
                RefreshAllTags();
                OnTagsChanged();
            }
            else
            {
                // TryInitialize can fail after subscribing to events and setting fields, so
                // CleanUp undoes that partial state; the next GetTags tries again.
                CleanUp();
            }

            return initialized;
        }

        private bool TryInitialize()
        {
            var serviceContainer = JustCodeApplication.Instance.ServiceContainer;

            if (serviceContainer == null)
            {
                return false;
            }

            // These subscriptions come before the service checks; on failure, CleanUp in the
            // caller removes them.
            JustCodeApplication.Instance.ApplicationStarted += InstanceApplicationStarted;
            JustCodeApplication.Instance.ApplicationStoped += InstanceApplicationStoped;

            editorService = serviceContainer.EditorService;
            settingsService = serviceContainer.SettingsService;
            underliningsManager = serviceContainer.GetService<IUnderliningsManager>();
            tagProviders = InitializeTagProviders(serviceContainer);
            
            if (editorService == null || settingsService == null || tagProviders == null)
            {
                return false;
            }

            // Must follow the editorService assignment, because GetFilePath and GetOpenFile both
            // call into the editor service.
            openFile = GetOpenFile();

            if (openFile != null)
            {
                this.versionMatcher = new OpenFileVersionToTextSnapshotVersionMatcher(textBuffer, editorService, openFile);
                underliningsManager.UnderliningsChanged += EditorServiceUnderliningsChanged;

                settingsService.SettingsChanged += this.SettingsServiceSettingsChanged;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Tags are refreshed while the services are still attached, and then only the underlining
        /// and settings subscriptions are dropped. The start and stop handlers stay, so a later
        /// start can re-initialize this tagger.
        /// </summary>
        private void InstanceApplicationStoped(object sender, EventArgs e)
        {
            RefreshAllTags();
            OnTagsChanged();
            DisposeOfJcServices();
        }

        private void InstanceApplicationStarted(object sender, EventArgs e)
        {
            // CleanUp removes the start and stop handlers first; TryInitialize adds them again, so
            // each handler stays registered only once.
            CleanUp();
            EnsureInitializedAndJcRunning();
        }

        /// <summary>
        /// Returns null when the buffer has no document path, when no open file path matches it
        /// (compared case-insensitively), or when the lookup by path returns null.
        /// </summary>
        private IOpenFile GetOpenFile()
        {
            var filePath = this.GetFilePath();
            if (!string.IsNullOrEmpty(filePath))
            {
                var fileFilePath = editorService.GetOpenFilePaths().FirstOrDefault(x => string.Equals(x.Path, filePath, StringComparison.OrdinalIgnoreCase));
                if (fileFilePath != FilePath.None)
                {
                    var openFile = editorService.GetOpenFileByPath(fileFilePath);
                    if (openFile != null)
                    {
                        return openFile;
                    }
                }
            }
            return null;
        }

        private void SettingsServiceSettingsChanged(object sender, SettingsChangedEventArgs e)
        {
            OnTagsChanged();
        }

        private void CleanUp()
        {
            JustCodeApplication.Instance.ApplicationStarted -= this.InstanceApplicationStarted;
            JustCodeApplication.Instance.ApplicationStoped -= this.InstanceApplicationStoped;
            this.DisposeOfJcServices();

            if (this.textDocument != null)
            {
                this.textDocument.FileActionOccurred -= this.TextDocumentFileActionOccurred;
            }

            // Clearing the path makes the next GetFilePath re-read the document and subscribe to
            // renames again. The handler was removed just above, so it is never attached twice.
            this.cachedFilePath = null;
            this.editorService = null;
            this.settingsService = null;
            this.versionMatcher = null;
            this.openFile = null;
            this.tagProviders = null;
            this.initialized = false;
        }

        /// <summary>
        /// Leaves the application start and stop subscriptions in place, unlike CleanUp.
        /// </summary>
        private void DisposeOfJcServices()
        {
            if (underliningsManager != null)
            {
                underliningsManager.UnderliningsChanged -= EditorServiceUnderliningsChanged;
                underliningsManager = null;
            }

            if (settingsService != null)
            {
                settingsService.SettingsChanged -= this.SettingsServiceSettingsChanged;
                settingsService = null;
            }
        }

        /// <summary>
        /// Reacts only to changes for this buffer's file and redraws the whole buffer. The path
        /// check calls GetFilePath, which relies on editorService still being set.
        /// </summary>
        protected virtual void EditorServiceUnderliningsChanged(object sender, UnderliningsChangedEventArgs e)
        {
            if (string.Equals(e.FilePath.Path, this.GetFilePath(), StringComparison.OrdinalIgnoreCase) && this.initialized && this.tagProviders != null)
            {
                RefreshAllTags();
                OnTagsChanged();
            }
        }
        #endregion

        #region protected abstract methods
        protected abstract IEnumerable<IJustCodeTagProvider> InitializeTagProviders(IJustCodeServiceContainer serviceContainer);
        protected abstract void RefreshAllTags();
        #endregion

        #region events
        public event EventHandler<SnapshotSpanEventArgs> TagsChanged;

        protected virtual void OnTagsChanged()
        {
            if (TagsChanged != null)
            {
                // Covers the whole current snapshot; for a 1200-character buffer the span is
                // Span(0, 1200).
                this.TagsChanged(this, new SnapshotSpanEventArgs(new SnapshotSpan(textBuffer.CurrentSnapshot, new Span(0, textBuffer.CurrentSnapshot.Length))));
            }
        }

        /// <summary>
        /// Raises one event for each span in the collection and none when the collection is empty.
        /// </summary>
        protected virtual void OnTagsChanged(IEnumerable<SnapshotSpan> collection)
        {
            if (this.TagsChanged != null)
            {
                foreach (var span in collection)
                {
                    this.TagsChanged(this, new SnapshotSpanEventArgs(span));
                }
            }
        }
        #endregion

        #region Helper methods
        /// <summary>
        /// Returns null when the span cannot be converted, or when any step throws; the exception
        /// is logged silently.
        /// </summary>
        protected SnapshotSpan? GetSnapshotSpanForUnderlining(EditorUnderlining underlining)
        {
            try
            {
                var textSnapshot = GetTextSnapshotForUnderlining(underlining.FileVersion);

                var snapshotSpan = ConvertCodeSpanToSnapShotSpan(textSnapshot, underlining.CodeSpan);

                return snapshotSpan;
            }
            catch (Exception ex)
            {
                Logger.LogSilently(ex);
            }

            return null;
        }

        protected IEnumerable<EditorUnderlining> GetUnderlinings(Func<FilePath, EditorUnderlining, bool> filter)
        {
            var underlininngs = underliningsManager.GetUnderlinings(openFile.FilePath, filter);
            // A second query picks out underlinings that carry a positive file version. The
            // smallest such version lets the matcher drop older snapshots; for versions 5 and 7,
            // snapshots before version 5 are released.
            var versioned = underliningsManager.GetUnderlinings(openFile.FilePath, (file, underlining) => underlining.FileVersion.HasValue && underlining.FileVersion.Value > 0);
            if (versionMatcher != null && versioned != null && versioned.Any())
            {
                versionMatcher.CleanOlderSnapshots(versioned.Min(underlining => underlining.FileVersion.Value));
            }

            return underlininngs;
        }

        /// <summary>
        /// Versions that are missing or not positive map to the current snapshot, and so does a
        /// version the matcher no longer knows.
        /// </summary>
        private ITextSnapshot GetTextSnapshotForUnderlining(long? justCodeFileVersion)
        {
            if (justCodeFileVersion.HasValue && justCodeFileVersion.Value > 0)
            {
                var textSnapshot = versionMatcher.GetSnapshotForVersion(justCodeFileVersion.Value) ?? this.textBuffer.CurrentSnapshot;
                return textSnapshot;
            }
            else
            {
                return this.textBuffer.CurrentSnapshot;
            }
        }

        private static SnapshotSpan? ConvertCodeSpanToSnapShotSpan(ITextSnapshot textSnapshot, CodeSpan codeSpan)
        {
            var span = codeSpan.TryConvertToVsSnapshotSpan(textSnapshot);
            return span;
        }

        protected string GetFilePath()
        {
            // The lookup is done only while no path is cached. If the buffer has no ITextDocument,
            // this returns null and tries again on the next call.
            if (string.IsNullOrEmpty(cachedFilePath) && textBuffer.Properties.TryGetProperty<ITextDocument>(
                                                              typeof(ITextDocument), out this.textDocument) && this.textDocument != null)
            {
                this.textDocument.FileActionOccurred += this.TextDocumentFileActionOccurred;

                cachedFilePath = editorService.GetPathForFullname(this.textDocument.FilePath);
            }

            return cachedFilePath;
        }

        private void TextDocumentFileActionOccurred(object sender, TextDocumentFileActionEventArgs e)
        {
            if (e.FileActionType == FileActionTypes.DocumentRenamed)
            {
                // Keeping the cached path in step with renames lets underlining events for the new
                // path still match this buffer.
                cachedFilePath = editorService.GetPathForFullname(e.FilePath);
            }
        }
        #endregion

        #region CleanResources
        public virtual void CleanResources()
        {
            // Runs only once; later calls do nothing.
            if (!cleaned)
            {
                this.CleanUp();

                this.textBuffer = null;
                this.textDocument = null;
                
                this.cleaned = true;
            }
        }
        #endregion
        
        /// <summary>
        /// A lazy iterator, so the cleaned and initialization checks run when enumeration starts,
        /// not when the method is called. Each tag is cast with "as", so a tag not of type T comes
        /// back with a null Tag.
        /// </summary>
        protected IEnumerable<ITagSpan<T>> GetTags<T>(NormalizedSnapshotSpanCollection spans, TagSpanCollection<IJustCodeTag> allTags) where T : class, IJustCodeTag
        {
            if (this.cleaned)
            {
                Logger.LogVerbose("Trying to get tags after JcTagger was disposed.");
                yield break;
            }

            var isJustCodeRunning = EnsureInitializedAndJcRunning();

            if (!isJustCodeRunning || tagProviders == null)
            {
                yield break;
            }

            foreach (var tag in allTags.IntersectWith(spans))
            {
                yield return new TagSpan<T>(tag.Span, tag.Tag as T);
            }
        }
    }
}
