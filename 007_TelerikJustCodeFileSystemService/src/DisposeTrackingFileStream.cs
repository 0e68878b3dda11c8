/*
 * A FileStream that records, under a lock, whether it has been disposed through Dispose or Close,
 * so other threads can poll the Disposed property.
 */
using System.IO;

namespace Telerik.JustCode.FileSystemService
{
    public class DisposeTrackingFileStream : FileStream
    {
        private bool disposed;
        private readonly object lockObj = new object();

        public DisposeTrackingFileStream(string filePath, FileMode mode, FileAccess access, FileShare share)
            :base(filePath, mode, access, share)
        {}

        public bool Disposed
        {
            get
            {
                bool result;

                lock (lockObj)
                {
                    result = disposed;
                }
                return result;
            }
        }

        /// <summary>
        /// The flag is set only on the disposing path, not from a finalizer. It is set before the
        /// base call, so it reads true even if base disposal throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            { 
                lock (lockObj)
                {
                    disposed = true;
                }                
            }

            base.Dispose(disposing);
        }
    }
}
