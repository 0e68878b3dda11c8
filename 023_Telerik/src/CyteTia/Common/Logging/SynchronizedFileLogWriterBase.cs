/*
 * Base for file log writers whose writes are serialized by a lock that derived classes provide.
 * Derived constructors must call Initialize once their lock is ready; it creates the log directory
 * and opens the file for appending while holding the lock. WriteLine then runs each write inside
 * the same Lock and Unlock pair through ExecuteLocked. The file is opened with read and write
 * sharing, so other writers and readers can use it at the same time.
 */
using System;
using System.IO;
using System.Text;
using Directory = System.IO.Directory;

namespace Telerik.JustCode.Common.Logging
{
    public abstract class SynchronizedFileLogWriterBase : IDisposable, ILogWriter
    {
        private bool disposed;
        protected FileStream fs;
        private StreamWriter fw;
        private readonly string logFileName;

        public SynchronizedFileLogWriterBase(string logFileName)
        {
            this.logFileName = logFileName;
        }

        /// <summary>
        /// Not called from the base constructor because Lock depends on state that the derived
        /// class sets up.
        /// </summary>
        protected void Initialize()
        {
            Action action = () =>
            {
                var directory = Path.GetDirectoryName(this.logFileName);

                // A bare file name has an empty directory part, in which case nothing is created
                // and the file is opened relative to the working directory.
                if (!string.IsNullOrEmpty(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                // Append mode places the stream at the existing end of file, and the ReadWrite
                // share lets other writers keep the file open at the same time.
                this.fs = new FileStream(this.FullLogFileName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                this.fw = new StreamWriter(this.fs, Encoding.UTF8);
                this.fw.AutoFlush = false;
                if (this.fs.Position > 0)
                {
                    this.fw.Flush();
                }
            };

            this.ExecuteLocked(action);
        }

        protected abstract void Lock();

        protected abstract void Unlock();

        public string LogFileName
        {
            get { return this.logFileName; }
        }

        public string FullLogFileName
        {
            get { return this.logFileName; }
        }

        public void WriteLine(string message)
        {
            Action action = () => { this.WriteLineLocked(message); };

            this.ExecuteLocked(action);
        }

        /// <summary>
        /// Flushing after every line pushes each message to the file before the lock is released.
        /// </summary>
        protected virtual void WriteLineLocked(string message)
        {
            this.fw.WriteLine(message);
            this.fw.Flush();
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposed flag makes repeated Dispose calls release resources only once.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.DisposeManagedResources();
                }
            }

            this.disposed = true;
        }

        protected virtual void DisposeManagedResources()
        {
            if (this.fs != null)
            {
                this.fw.Close();
            }
        }

        /// <summary>
        /// Unlock runs in finally, so a failed write still releases the lock.
        /// </summary>
        private void ExecuteLocked(Action action)
        {
            this.Lock();

            try
            {
                action();
            }
            finally
            {
                this.Unlock();
            }
        }
    }
}
