/*
 * Base for handlers that write formatted log lines to a file through fileLogTraceListener, which a
 * subclass must assign in its own constructor. Construction can first prune files that share the
 * log file's extension in its directory: oldest first, until the total size is small enough, then
 * until the file count is within MaxLogFiles.
 */
using System;
using System.Runtime.CompilerServices;
using System.Linq;
using Telerik.JustCode.Common.Logging;
using System.IO;

namespace Telerik.JustCode.Common.Logging
{
    public abstract class FileLogHandlerBase : StringWritingLogHandlerBase
    {
        #region Fields

        protected ILogWriter fileLogTraceListener;

        const int MaxLogFiles = 69;

        static readonly long maxDirectorySize = 314572800L; // 300 MB
        static readonly long avarageDirectorySize = 20971520L; // 20 MB

        #endregion

        #region Constructor

        public FileLogHandlerBase(string logFilePath)
            : this(logFilePath, true)
        { }

        /// <summary>
        /// Pruning failures are caught and logged inside CleanOldLogs, so they do not fail
        /// construction.
        /// </summary>
        public FileLogHandlerBase(string logFilePath, bool cleanOldLogs)
        {
            var fileInfo = new System.IO.FileInfo(logFilePath);
            if (cleanOldLogs)
            {
                CleanOldLogs(fileInfo.Directory, Path.GetExtension(logFilePath));
            }
        }

        #endregion

        protected override void WriteMessage(LogLevel logLevel, string message)
        {
            // Null or whitespace-only text writes nothing; the level is not used, so every level
            // goes to the same writer.
            if (message == null)
                return;

            if (message.Trim().Length == 0)
                return;

            fileLogTraceListener.WriteLine(message);
        }

        private void CleanOldLogs(DirectoryInfo directory, string logFileExtension)
        {
            try
            {
                ReduceDirectorySize(directory, logFileExtension);

                // Refresh, because the ReduceDirectorySize method might have deleted some files
                directory.Refresh();

                var files = directory
                    .GetFiles()
                    .Where(file => string.Equals(file.Extension, logFileExtension, StringComparison.OrdinalIgnoreCase))
                    .ToArray();

                if (files.Length > MaxLogFiles)
                {
                    // Files are deleted oldest first by creation time until the counter passes the
                    // file count: with 72 files the counter goes from 69 to 73, deleting 4 and
                    // leaving 68.
                    var filesToDelete = MaxLogFiles;
                    foreach (FileInfo file in files.OrderBy(file => file.CreationTime))
                    {
                        if (filesToDelete > files.Length)
                            return;

                        filesToDelete++;
                        try
                        {
                            file.Delete();
                        }
                        catch (Exception ex)
                        {
                            // A file that cannot be deleted is logged and skipped, but it still
                            // advances the counter.
                            Logger.LogMessage(ex.ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogMessage(ex.ToString());
            }
        }
        
        private void ReduceDirectorySize(DirectoryInfo directory, string logFileExtension)
        {
            FileInfo[] files = directory
                    .GetFiles()
                    .Where(file => string.Equals(file.Extension, logFileExtension, StringComparison.OrdinalIgnoreCase))
                    .ToArray();

            var directoryLength = 0L;
            foreach (var file in files)
                directoryLength += file.Length;

            // Example: 310 MB of matching files reaches the 300 MB threshold, so the oldest files
            // are deleted until the remaining total is below 20 MB; a file whose delete fails is
            // not subtracted and is skipped silently.
            if (directoryLength >= maxDirectorySize)
            {
                var sizeToFree = directoryLength;
                foreach (var file in files.OrderBy(file => file.CreationTime))
                {
                    if (sizeToFree < avarageDirectorySize)
                        break;
                    
                    try
                    {
                        var fl = file.Length;
                        file.Delete();
                        sizeToFree -= fl;
                    }
                    catch
                    {
                    }
                }
            }
        }
    }
}
