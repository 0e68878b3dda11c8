using System;
using System.Collections.Generic;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.TextManager.Interop;
using System.Threading;
using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// A file open in an editor, as the editor service follows it.
    /// </summary>
    public class OpenFile : IOpenFile
    {
        private long version;
        private readonly Func<OpenFile, IVsTextView, IOpenFileView> createView;
        private readonly Dictionary<IVsTextView, IOpenFileView> views = new Dictionary<IVsTextView, IOpenFileView>();

        /// <param name="createView">Makes the open-file view of an editor view of the file, or null.</param>
        public OpenFile(FilePath filePath, Func<OpenFile, IVsTextView, IOpenFileView> createView)
        {
            this.FilePath = filePath;
            this.createView = createView;
        }

        public event EventHandler OpenFileModified;

        public FilePath FilePath { get; internal set; }

        public ITextBuffer Buffer { get; private set; }

        public string PhisicalPath
        {
            get { return this.FilePath.Path; }
        }

        /// <summary>
        /// Nothing opens metadata files yet: the decompilation service is a stand-in.
        /// </summary>
        public bool IsMetadataFile { get; set; }

        /// <summary>
        /// A buffer of the file's document is registered unless one is; each change of its text raises the version,
        /// until the file's editor closes.
        /// </summary>
        public bool TryRegisterBuffer(ITextBuffer buffer)
        {
            ITextDocument document;
            if (this.Buffer == null && buffer.Properties.TryGetProperty(typeof(ITextDocument), out document)
                && string.Equals(document.FilePath, this.PhisicalPath, StringComparison.OrdinalIgnoreCase))
            {
                this.Buffer = buffer;
                buffer.Changed += this.BufferChanged;
            }

            return this.Buffer == buffer;
        }

        /// <summary>
        /// The file's editor closed: the buffer of its next editor is registered anew, and the version goes on.
        /// </summary>
        public void OnClosed()
        {
            if (this.Buffer != null)
            {
                this.Buffer.Changed -= this.BufferChanged;
                this.Buffer = null;
            }
        }

        public IOpenFileView GetActiveView()
        {
            IVsUIHierarchy hierarchy;
            uint itemId;
            IVsWindowFrame frame;
            if (!VsShellUtilities.IsDocumentOpen(ServiceProvider.GlobalProvider, this.FilePath.Path, Guid.Empty, out hierarchy, out itemId, out frame))
            {
                return null;
            }

            IVsTextView textView = VsShellUtilities.GetTextView(frame);
            if (textView == null)
            {
                return null;
            }

            lock (this.views)
            {
                IOpenFileView view;
                if (!this.views.TryGetValue(textView, out view))
                {
                    view = this.createView(this, textView);
                    if (view == null)
                    {
                        return null;
                    }

                    this.views[textView] = view;
                    if (view.View != null)
                    {
                        this.TryRegisterBuffer(view.View.TextBuffer);
                        view.View.Closed += (sender, e) => this.CloseView(textView);
                    }
                }

                return view;
            }
        }

        private void CloseView(IVsTextView textView)
        {
            IOpenFileView view;
            lock (this.views)
            {
                if (!this.views.TryGetValue(textView, out view))
                {
                    return;
                }

                this.views.Remove(textView);
            }

            view.Dispose();
        }

        public long Version
        {
            get { return Interlocked.Read(ref this.version); }
        }

        private void BufferChanged(object sender, TextContentChangedEventArgs e)
        {
            this.OnModified();
        }

        public void OnModified()
        {
            Interlocked.Increment(ref this.version);
            var handler = this.OpenFileModified;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
