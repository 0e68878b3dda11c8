/*
 * Makes one temporary mirror of each requested folder and returns its path. The first request for
 * a folder picks an unused random name under the temp folder, records it and copies the tree
 * there. Files are linked where the file system allows, and runner and test framework libraries
 * are left out. Repeat requests return the recorded path. Dispose deletes every recorded copy that
 * lies under the temp folder and forgets them all, after which CreateShadowCopy throws.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Telerik.JustCode.Common;

namespace Telerik.JustCode.UnitTesting.TestExecutor
{
    public class ShadowCopiesManager : IDisposable
    {
        public string CreateShadowCopy(string folder)
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException("ShadowCopiesManager");
            }

            string shadowCopyPath;
            // Keys use the default case-sensitive ordinal comparer, so the same folder spelled
            // with different case gets its own copy.
            if (this.shadowCopiesPaths.TryGetValue(folder, out shadowCopyPath))
            {
                return shadowCopyPath;
            }

            shadowCopyPath = ShadowCopiesManager.GetShadowCopyPath();
            // The path is recorded before copying so that a copy that fails partway is still
            // removed on Dispose.
            this.shadowCopiesPaths.Add(folder, shadowCopyPath);
            ShadowCopiesManager.PerformShadowCopy(folder, shadowCopyPath);

            return shadowCopyPath;
        }

        private static string GetShadowCopyPath()
        {
            string path = string.Empty;
            // A random name can clash with an existing file or folder, so the loop draws again
            // until the name is unused.
            do
            {
                path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            } while (File.Exists(path) || Directory.Exists(path));

            return path;
        }

        private static void PerformShadowCopy(string sourcePath, string destinationPath)
        {
            DirectoryInfo sourceDirectory = new DirectoryInfo(sourcePath);
            DirectoryInfo destinationDirectory = new DirectoryInfo(destinationPath);
            ShadowCopiesManager.CopyAll(sourceDirectory, destinationDirectory);
        }

        private static void CopyAll(DirectoryInfo source, DirectoryInfo target)
        {
            if (!Directory.Exists(target.FullName))
            {
                Directory.CreateDirectory(target.FullName);
            }

            // The flag is local to each directory level. Once one link fails, that file and every
            // later file in the same directory are copied instead, while each subdirectory starts
            // by trying links again. For files a, b and c where linking b fails, a is linked and b
            // and c are copied.
            bool tryHardLink = true;
            foreach (FileInfo currentFile in source.GetFiles())
            {
                // Runner libraries are matched by prefix plus one of two suffixes, ignoring case,
                // and are neither linked nor copied.
                if (currentFile.Name.StartsWith("Telerik.", StringComparison.OrdinalIgnoreCase) && (currentFile.Name.EndsWith(".Runner.dll", StringComparison.OrdinalIgnoreCase) || currentFile.Name.EndsWith(".TestRunner.Core.dll", StringComparison.OrdinalIgnoreCase)))
                {
                    continue;
                }

                // A fixed set of test framework libraries is also left out of the copy.
                if (currentFile.Name.Equals("Machine.Specifications.dll", StringComparison.OrdinalIgnoreCase) ||
                    currentFile.Name.Equals("Gallio.dll", StringComparison.OrdinalIgnoreCase) ||
                    currentFile.Name.Equals("MbUnit.dll", StringComparison.OrdinalIgnoreCase) ||
                    currentFile.Name.Equals("Gallio.GenericParsing.dll", StringComparison.OrdinalIgnoreCase) ||
                    currentFile.Name.Equals("Gallio35.dll", StringComparison.OrdinalIgnoreCase) ||
                    currentFile.Name.Equals("Gallio40.dll", StringComparison.OrdinalIgnoreCase) ||
                    currentFile.Name.Equals("MbUnit.Compatibility.dll", StringComparison.OrdinalIgnoreCase) ||
                    currentFile.Name.Equals("MbUnit35.dll", StringComparison.OrdinalIgnoreCase) ||
                    currentFile.Name.Equals("MbUnit40.dll", StringComparison.OrdinalIgnoreCase) ||
                    currentFile.Name.Equals("NHamcrest.dll", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                string pathToTargetFile = Path.Combine(target.ToString(), currentFile.Name);
                if (tryHardLink)
                {
                    bool success = ShadowCopiesManager.TryCreateHardLink(currentFile.FullName, pathToTargetFile);
                    if (!success)
                    {
                        tryHardLink = false;
                    }
                }

                if (!tryHardLink)
                {
                    currentFile.CopyTo(pathToTargetFile, true);
                }
            }

            // Process subdirectories.
            foreach (DirectoryInfo subDirectory in source.GetDirectories())
            {
                DirectoryInfo nextTargetSubDir = target.CreateSubdirectory(subDirectory.Name);
                ShadowCopiesManager.CopyAll(subDirectory, nextTargetSubDir);
            }
        }

        /// <summary>
        /// A hard link shares the source file's data, so writes through the copy also change the
        /// source, while deleting the link leaves the source file in place.
        /// </summary>
        private static bool TryCreateHardLink(string source, string destination)
        {
            return NativeMethods.CreateHardLink(destination, source, IntPtr.Zero);
        }

        #region IDisposable Members

        private void Dispose(bool disposing)
        {
            if (this.disposed)
            {
                return;
            }

            if (disposing)
            {
                this.RemoveShadowCopies();
            }

            this.disposed = true;
        }

        private void RemoveShadowCopies()
        {
            foreach (string shadowCopyFolder in this.shadowCopiesPaths.Values)
            {
                // Only folders under the temp path are deleted, which keeps the recursive delete
                // away from any other location.
                if (shadowCopyFolder == null || !shadowCopyFolder.StartsWith(Path.GetTempPath()))
                {
                    continue;
                }

                try
                {
                    Directory.Delete(shadowCopyFolder, true);
                }
                catch (Exception exception)
                {
                    // A failed delete is logged and the loop moves on, so one locked copy does not
                    // stop the rest from being removed.
                    Logger.LogSilently(exception);
                }
            }

            this.shadowCopiesPaths.Clear();
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        private bool disposed;
        private readonly Dictionary<string, string> shadowCopiesPaths = new Dictionary<string, string>();
    }
}
