/*
 * Implements the file system service mostly as direct pass-throughs to System.IO. It adds
 * Ionic.Zlib deflate streams and a Win32 long-name lookup, and takes its path name helpers from
 * the base class.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ionic.Zlib;
using DeflateStream = Ionic.Zlib.DeflateStream;

namespace Telerik.JustCode.FileSystemService
{
    internal class Win32FileSystemService : FileSystemServiceBase, IFileSystemService
    {
        #region Public methods

        /// <summary>
        /// Only builds a path and does not create the file. Path.GetRandomFileName gives eight
        /// characters, a dot and three more, and dropping the dot leaves eleven. So prefix "tmp"
        /// and suffix ".dat" yield directoryPath\tmp, then eleven random characters, then .dat.
        /// </summary>
        public string CreateNewTemporaryFile(string directoryPath, string prefix, string suffix)
        {
            return Path.Combine(directoryPath, prefix + GetRandomFileName() + suffix);
        }

        private static string GetRandomFileName()
        {
            return Path.GetRandomFileName().Replace(".", string.Empty);
        }

        public long GetFileLength(string path)
        {
            return new FileInfo(path).Length;
        }

        public void TouchFile(string file)
        {
            // Uses local time, so the stored write time matches what GetLastWriteTimeFile reports,
            // since that method also returns local time.
            File.SetLastWriteTime(file, DateTime.Now);
        }

        public void CreateDirectory(string dir)
        {
            Directory.CreateDirectory(dir);
        }

        public void FileMove(string sourceFile, string destFile)
        {
            File.Move(sourceFile, destFile);
        }

        public void DeleteFile(string path)
        {
            File.Delete(path);
        }

        public Stream CreateDecompressingDeflateStream(Stream stream)
        {
            return new DeflateStream(stream, CompressionMode.Decompress);
        }

        public Stream CreateCompressingDeflateStream(Stream stream)
        {
            // Compression trades ratio for speed, while decompression needs no level.
            return new DeflateStream(stream, CompressionMode.Compress, CompressionLevel.BestSpeed);
        }

        public Stream OpenFileStream(string filePath, FileMode mode, FileAccess access, FileShare share)
        {
            return new FileStream(filePath, mode, access, share);
        }

        public bool FileExists(string path)
        {
            return File.Exists(path);
        }

        public string GetExactFileName(string path)
        {
            string result = NativeMethods.GetExactName(path);
            return result;
        }

        public bool DirectoryExists(string path)
        {
            return Directory.Exists(path);
        }

        public DateTime GetLastWriteTimeFile(string path)
        {
            return File.GetLastWriteTime(path);
        }

        public DateTime GetLastWriteTimeDirectory(string path)
        {
            return Directory.GetLastWriteTime(path);
        }

        /// <summary>
        /// Directory.GetDirectories returns a full array, so the whole listing is read before this
        /// returns.
        /// </summary>
        public IEnumerable<string> GetDirectories(string path)
        {
            return Directory.GetDirectories(path);
        }

        public IEnumerable<string> GetDirectories(string path, string pattern)
        {
            return Directory.GetDirectories(path, pattern);
        }

        public IEnumerable<string> GetFiles(string path)
        {
            return Directory.GetFiles(path);
        }

        #endregion
    }
}
