/*
 * Runs file open, delete and move operations through the shared file system service, retrying
 * while the file appears locked. Each public method wraps its call in a delegate and hands it to
 * the generic retry loop. That loop sleeps 100 ms between attempts until the time limit passes,
 * then throws an IOException that carries the last failure.
 */
using System;
using System.IO;
using System.Threading;
using Telerik.JustCode.Utils;

namespace Telerik.JustCode.FileSystemService
{
    public static class LockedFileUtils
    {
        private const int CheckIntervalMs = 100;

        public static Stream TryGetFileStreamRetryWhenLocked(string filePath, FileMode mode, FileAccess access, FileShare share, int maxLockWaitTimeMs)
        {
            return TryXRetryWhenLocked(
                    filePath,
                    () => FileSystemServiceFactory.Service.OpenFileStream(filePath, mode, access, share),
                    "Opening",
                    maxLockWaitTimeMs);
        }

        public static void TryDeleteFileRetryWhenLocked(string filePath, int maxLockWaitTimeMs)
        {
            TryXRetryWhenLocked(
                    filePath,
                    () => FileSystemServiceFactory.Service.DeleteFile(filePath),
                    "Deleting",
                    maxLockWaitTimeMs);
        }

        public static void TryMoveFileRetryWhenLocked(string sourceFilePath, string targetFilePath, int maxLockWaitTimeMs)
        {
            TryXRetryWhenLocked(
                    sourceFilePath,
                    () => FileSystemServiceFactory.Service.FileMove(sourceFilePath, targetFilePath),
                    "Moving",
                    maxLockWaitTimeMs);
        }

        /// <summary>
        /// Adapts a void action to the generic loop by returning a dummy true, so both forms share
        /// one retry path.
        /// </summary>
        private static void TryXRetryWhenLocked(string filePath, Action retryWhenLockedOperation, string operationDescription, int maxLockWaitTimeMs)
        {
            TryXRetryWhenLocked(
                    filePath,
                    () =>
                    {
                        retryWhenLockedOperation();
                        return true;
                    },
                    operationDescription,
                    maxLockWaitTimeMs);
        }

        /// <summary>
        /// The do-while always makes at least one attempt, even for a zero or negative limit. With
        /// a 250 ms limit, attempts run near 0, 100 and 200 ms. After the third sleep about 300 ms
        /// have passed, so the loop stops and throws.
        /// </summary>
        private static T TryXRetryWhenLocked<T>(string filePath, Func<T> retryWhenLockedOperation, string operationDescription, int maxLockWaitTimeMs)
        {
            Exception lastError = null;

            bool firstIteration = true;
            var stopwatch = System.Diagnostics.Stopwatch.StartNew();

            do
            {
                firstIteration = false;

                try
                {
                    return retryWhenLockedOperation();
                }
                catch (System.IO.IOException e)
                {
                    if (IsFileLockedException(e))
                    {
                        lastError = e;
                        Thread.Sleep(CheckIntervalMs);
                    }
                    else
                    {
                        // IOExceptions not recognised as locks are rethrown at once, without
                        // retrying.
                        throw;
                    }
                }
                catch (System.UnauthorizedAccessException e)
                {
                    // Access-denied errors are retried the same way as lock errors, with no
                    // further check.
                    lastError = e;
                    Thread.Sleep(CheckIntervalMs);
                }
            }
            while (firstIteration || stopwatch.ElapsedMilliseconds < maxLockWaitTimeMs);

            throw new System.IO.IOException(string.Format("{0} file {1} failed. Tried for {2} ms.", operationDescription, filePath, maxLockWaitTimeMs), lastError);
        }

        /// <summary>
        /// Treats an IOException as a lock only when its HResult equals this one fixed code.
        /// </summary>
        public static bool IsFileLockedException(System.IO.IOException e)
        {
            return e.GetHResult() == 0x80070020;
        }
    }
}
