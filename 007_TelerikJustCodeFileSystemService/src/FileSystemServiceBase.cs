using System;
using System.IO;

namespace Telerik.JustCode.FileSystemService
{
    public abstract class FileSystemServiceBase
    {
        /// <summary>
        /// Mimics the System.IO.Path.GetFileName method and returns the file name and extension of the specified path.
        /// Unlike the original method, returns the entire path if the latter contains invalid chars.
        /// </summary>
        /// <param name="path">The full path.</param>
        public string GetFileName(string path)
        {
            if (ContainsInvalidPathChars(path))
            {
                return path;
            }

            return Path.GetFileName(path);
        }

        /// <summary>
        /// Mimics the System.IO.Path.GetDirectoryName method and returns the directory name from the specified path.
        /// Unlike the original method, returns empty string if the path contains invalid chars.
        /// </summary>
        /// <param name="path">The full path.</param>
        public string GetDirectoryName(string path)
        {
            if (ContainsInvalidPathChars(path))
            {
                return String.Empty;
            }

            return Path.GetDirectoryName(path);
        }

        private bool ContainsInvalidPathChars(string path)
        {
            try
            {
                Path.IsPathRooted(path);
                return false;
            }
            catch (ArgumentException)
            {
                return true;
            }
        }
    }
}
