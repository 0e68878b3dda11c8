/*
 * Checks that the log service passes messages, with their format arguments applied, and exceptions
 * to a registered file handler, and that verbose messages are left out. The handler is
 * unregistered before the file is read, and the read uses shared access.
 */
using System;
using System.IO;
using Telerik.JustCode.Common.Logging;
using Xunit;

namespace Tests.Common
{
    public class LoggingTests
    {
        [Fact]
        public void LogServiceWritesMessagesAndExceptionsToItsLogFile()
        {
            var dir = Path.Combine(Path.GetTempPath(), "log-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var logFile = Path.Combine(dir, "main.log");
            var service = new LogService();
            var handler = new MutexSynchronizedFileLogHandler(logFile, "test");
            service.RegisterLogHandler(handler);

            // The format argument is applied, so the file holds "engine 42 started".
            service.LogMessage("engine {0} started", 42);
            service.LogException(new InvalidOperationException("broken pipe"));
            // Verbose output is expected to be dropped under the default settings.
            service.LogVerbose("not written while verbose is off");
            service.UnregisterLogHandler(handler);

            var text = ReadShared(logFile);
            Assert.Contains("engine 42 started", text);
            Assert.Contains("broken pipe", text);
            Assert.DoesNotContain("not written", text);
        }

        /// <summary>
        /// FileShare.ReadWrite lets the read succeed even while another handle still has the file
        /// open for writing.
        /// </summary>
        static string ReadShared(string path)
        {
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
