/*
 * Supplies a path for a temporary file. It uses the system temp file and, if that raises an
 * IOException, a GUID-named path in the JustCode roaming user directory.
 */
using System;
using System.IO;
using Telerik.JustCode.Common;

namespace Telerik.JustCode.Settings
{
    internal sealed class TempFileHelper
    {
        private static readonly string tempFileName = "jcTempFile";

        public static string GetTempFile()
        {
            try
            {
                return Path.GetTempFileName();
            }

            catch (IOException)
            {
                return GetTempFileInJCRoamingDirectory();
            }
        }

        public static string GetTempFileInJCRoamingDirectory()
        {
            string tempFile = GetCustomTempFile(tempFileName + Guid.NewGuid());
            // New GUID suffixes are tried until no file with that name exists; unlike the system
            // call, this branch only builds the path and does not create the file.
            while (File.Exists(tempFile))
            {
                tempFile = GetCustomTempFile(tempFileName + Guid.NewGuid());
            }

            return tempFile;
        }

        private static string GetCustomTempFile(string fileName)
        {
            return Path.Combine(JustCodeConfig.JustCodeRoamingUserDirectory, fileName);
        }
    }
}
