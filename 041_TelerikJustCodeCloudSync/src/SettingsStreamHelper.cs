/*
 * Zips and unzips settings payloads through temporary files. Each method writes its result to a
 * temp file, closes it, and returns a fresh read/write stream on that file opened with
 * DeleteOnClose. Disposing the returned stream therefore removes the file, so the caller owns it.
 * The archive holds exactly one entry. Unzipping takes the first entry whatever its name.
 */
using System.IO;
using Ionic.Zip;
namespace Telerik.JustCode.CloudSync
{
    internal class SettingsStreamHelper
    {
        #region Private Static Fields
        // this constant should NOT be localized!
        private const string ZipEntryFileName = "JustCodeUserSettingsInTheCloud.xml";
        #endregion
        #region Public Static Methods
        /// <summary>
        /// Pack stream in zip stream
        /// </summary>
        /// <param name="stream">Stream to be compressed</param>
        /// <returns>Compressed stream</returns>
        public static Stream GetCompressedStream(Stream stream)
        {
            // GetTempFileName already creates an empty file, so FileMode.Create below just
            // truncates it.
            string tempPath = Path.GetTempFileName();
            using (FileStream fileStream = new FileStream(tempPath, FileMode.Create, FileAccess.ReadWrite, System.IO.FileShare.None, 4096))
            {
                using (ZipOutputStream zipStream = new ZipOutputStream(fileStream))
                {
                    byte[] buffer = new byte[4096];
                    // The input is read from its current position to its end, and it is not
                    // rewound first.
                    zipStream.PutNextEntry(ZipEntryFileName);
                    int len;
                    while ((len = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        zipStream.Write(buffer, 0, len);
                    }
                }
            }
            // The zip writer and the file are both closed before this, so the archive on disk is
            // complete. Reopening starts at position 0.
            return new FileStream(tempPath, FileMode.Open, FileAccess.ReadWrite, System.IO.FileShare.None, 4096, System.IO.FileOptions.DeleteOnClose);
        }
        /// <summary>
        /// Unzip the compressed stream
        /// </summary>
        /// <param name="compressedStream">compressed stream</param>
        /// <returns>Uncompressed stream</returns>
        public static Stream GetUnCompressedStream(Stream compressedStream)
        {
            // Two temp files are used: one holds the raw compressed bytes, the other receives the
            // unzipped output.
            string compressedTempPath = Path.GetTempFileName();
            string tempPath = Path.GetTempFileName();
            using (FileStream outputFileStream = new FileStream(tempPath, FileMode.Create, FileAccess.ReadWrite, System.IO.FileShare.None, 4096))
            {
                // DeleteOnClose removes the compressed copy as soon as this block ends.
                using (FileStream fileStream = new FileStream(compressedTempPath, FileMode.Create, FileAccess.ReadWrite, System.IO.FileShare.None, 4096, System.IO.FileOptions.DeleteOnClose))
                {
                    int len;
                    byte[] buffer = new byte[4096];
                    while ((len = compressedStream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        fileStream.Write(buffer, 0, len);
                    }
                    // The copy loop leaves the position at the end. Without rewinding, the zip
                    // reader would see no data.
                    fileStream.Position = 0;
                    using (ZipInputStream zipStream = new ZipInputStream(fileStream))
                    {
                        // we know we have only one file in the zip, otherwise the file can be checked by comparing the entry name to ZipEntryFileName
                        // because we don't know the real name, we just take the first file in the zip and nobody should check if the name is correct
                        zipStream.GetNextEntry();
                        // After GetNextEntry, Read returns only that entry's bytes and returns 0
                        // at the entry's end.
                        while ((len = zipStream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            outputFileStream.Write(buffer, 0, len);
                        }
                    }
                }
            }
            // The output file was closed by the outer using. The caller's dispose deletes it.
            return new FileStream(tempPath, FileMode.Open, FileAccess.ReadWrite, System.IO.FileShare.None, 4096, System.IO.FileOptions.DeleteOnClose);
        }
        #endregion
    }
}
