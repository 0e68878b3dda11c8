/*
 * Appends log lines to a file shared between processes, using a named system mutex as the
 * cross-process lock. The base class wraps initialization and each write in Lock and Unlock, and
 * this class supplies those through the mutex.
 */
using System.IO;
using System.Threading;

namespace Telerik.JustCode.Common.Logging
{
    public class MutexSynchronizedFileLogWriter : SynchronizedFileLogWriterBase
    {
        private Mutex mutex;

        public MutexSynchronizedFileLogWriter(string logFilePath, string mutexPrefix)
            : base(logFilePath)
        {
            // The mutex name is the prefix plus the bare file name, so every writer given the same
            // prefix and file name shares one lock.
            this.mutex = new Mutex(false, mutexPrefix + Path.GetFileName(logFilePath));
            // Initialize is called only after the mutex exists, because it takes the lock.
            this.Initialize();
        }

        protected override void Lock()
        {
            try
            {
                // If another holder ended without releasing, WaitOne throws
                // AbandonedMutexException but the caller still owns the mutex, so writing
                // continues.
                this.mutex.WaitOne();
            }
            catch (AbandonedMutexException)
            {
            }
        }

        protected override void Unlock()
        {
            this.mutex.ReleaseMutex();
        }

        protected override void DisposeManagedResources()
        {
            if (this.mutex != null)
            {
                this.mutex.Close();
            }
            base.DisposeManagedResources();
        }

        protected override void WriteLineLocked(string message)
        {
            // Other processes may have appended since this stream last wrote, so the position is
            // moved to the current end first; the writer's buffer is empty here because every
            // write flushes.
            this.fs.Seek(0, SeekOrigin.End);
            base.WriteLineLocked(message);
        }
    }
}
