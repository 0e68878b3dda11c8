using System;
using System.Collections.Generic;
using System.IO;

namespace Telerik.JustCode.FileSystemService
{
    public interface IFileSystemService
    {
        string CreateNewTemporaryFile(string directoryPath, string prefix, string suffix);

        long GetFileLength(string path);

        void TouchFile(string file);

        void CreateDirectory(string dir);

        void FileMove(string sourceFile, string destFile);

        void DeleteFile(string path);

        Stream CreateDecompressingDeflateStream(Stream stream);

        Stream CreateCompressingDeflateStream(Stream stream);

        /// <exception cref="ArgumentException">
        ///     <paramref name="path" /> is a zero-length string, contains only white space, or contains one or more invalid characters as defined by
        ///     <see cref="F:System.IO.Path.InvalidPathChars" />.-or-
        ///     <paramref name="path" /> refers to a non-file device, such as "con:", "com1:", "lpt1:", etc. in an NTFS environment.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="path" /> is null.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        ///     <paramref name="access" /> is not one of the <see cref="T:System.IO.FileAccess" /> values.
        /// </exception>
        /// <exception cref="DirectoryNotFoundException">
        ///     The specified <paramref name="path" /> is invalid, such as being on an unmapped drive.
        /// </exception>
        /// <exception cref="FileNotFoundException">
        ///     The file cannot be found, such as when <paramref name="mode" /> is
        ///     <see
        ///         cref="F:System.IO.FileMode.Truncate" />
        ///     or <see cref="F:System.IO.FileMode.Open" />, and the file specified by <paramref name="path" /> does not exist. The file
        ///     must already exist in these modes.
        /// </exception>
        /// <exception cref="IOException">An I/O error, such as specifying <see cref="F:System.IO.FileMode.CreateNew" /> when the file specified by <paramref name="path" /> already exists, occurred.-or- The stream has been closed.</exception>
        /// <exception cref="PathTooLongException">
        ///     The specified path, file name, or both exceed the system-defined maximum length. For example, on Windows-based
        ///     platforms, paths must be less than 248 characters, and file names must be less than 260 characters.
        /// </exception>
        /// <exception cref="NotSupportedException">
        ///     <paramref name="path" /> refers to a non-file device, such as "con:", "com1:", "lpt1:", etc. in a non-NTFS environment.
        /// </exception>
        Stream OpenFileStream(string filePath, FileMode mode, FileAccess access, FileShare share);

        bool FileExists(string path);

        bool DirectoryExists(string path);

        DateTime GetLastWriteTimeFile(string path);
        
        DateTime GetLastWriteTimeDirectory(string path);

        String GetDirectoryName(String path);

        string GetFileName(string path);

        string GetExactFileName(string path);

        IEnumerable<string> GetDirectories(string path);

        IEnumerable<string> GetDirectories(string path, string pattern);

        IEnumerable<string> GetFiles(string path);
    }
}
