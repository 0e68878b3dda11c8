using System;
using Microsoft.VisualStudio.Text;
using System.Threading;
using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// A file open in an editor, as the editor service follows it.
    /// </summary>
    public class OpenFile : IOpenFile
    {
        long version;

        public OpenFile(FilePath filePath)
        {
            this.FilePath = filePath;
        }

        public event EventHandler OpenFileModified;

        public FilePath FilePath { get; private set; }

        public ITextBuffer Buffer { get; private set; }

        public bool TryRegisterBuffer(ITextBuffer buffer)
        {
            if (this.Buffer == null)
            {
                this.Buffer = buffer;
            }

            return this.Buffer == buffer;
        }

        public long Version
        {
            get { return Interlocked.Read(ref this.version); }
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
