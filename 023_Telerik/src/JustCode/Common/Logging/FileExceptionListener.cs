/*
 * Appends each reported exception to one text file, stamping it with a culture-invariant
 * millisecond timestamp and separating entries with a blank line.
 */
using System;
using System.IO;

namespace Telerik.JustCode.Common.Logging
{
	public class FileExceptionListener : IReportExceptionListener
	{
		private string filePath;
		private string directory;

		public FileExceptionListener(string filePath)
		{
			this.filePath = filePath;
			this.directory = Path.GetDirectoryName(filePath);
		}

		#region IReportExceptionListener Members

        public void ReportException(ExceptionInfo exceptionInfo)
		{
            try
            {
                if (directory != null)
                    Directory.CreateDirectory(directory);

                var now = DateTime.Now;
                var time = now.ToString("yyyy-MM-dd HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture);
                File.AppendAllText(filePath, time + ": " + exceptionInfo.ToString() + Environment.NewLine + Environment.NewLine);
            }
            catch (Exception ex)
            {
                // Failures go only to the silent log path, which in LogService reaches log
                // handlers but not exception listeners, so this listener is not called again for
                // its own failure.
                Logger.LogSilently(ex);
            }
		}

		#endregion
	}
}
