/*
 * Wraps a stream in a UTF-8 BinaryReader if it can be read and a BinaryWriter if it can be
 * written, and reads back ints, strings that may be null and file paths. Data must be read in the
 * same order and with the same methods that wrote it, since nothing in the stream marks which
 * value comes next. Reads need a readable stream and writes a writable one.
 */
using System.IO;
using System.Text;

namespace Telerik.JustCode.CommonLanguageModel.Data
{
    /// <summary>
    /// The stream in which a module stores its data and from which it loads it again.
    /// </summary>
    public class EngineDataStream
    {
        private readonly BinaryReader reader;
        private readonly BinaryWriter writer;

        public EngineDataStream(Stream stream)
        {
            if (stream.CanRead)
            {
                this.reader = new BinaryReader(stream, Encoding.UTF8);
            }

            if (stream.CanWrite)
            {
                this.writer = new BinaryWriter(stream, Encoding.UTF8);
            }
        }

        public int ReadInt32()
        {
            return this.reader.ReadInt32();
        }

        public void WriteInt32(int value)
        {
            this.writer.Write(value);
        }

        /// <summary>
        /// Reads a string written by WriteUTF; null comes back as null.
        /// </summary>
        public string ReadUTF()
        {
            // A leading boolean tells null from a string, so null comes back as null; for example
            // "ab" is stored as true, a length prefix of 2, then its two UTF-8 bytes.
            return this.reader.ReadBoolean() ? this.reader.ReadString() : null;
        }

        public void WriteUTF(string value)
        {
            this.writer.Write(value != null);
            if (value != null)
            {
                this.writer.Write(value);
            }
        }

        public FilePath ReadFilePath()
        {
            // Path first, then project name, matching the order WriteFilePath writes them.
            string path = this.ReadUTF();
            string project = this.ReadUTF();
            return new FilePath(path, project);
        }

        public void WriteFilePath(FilePath filePath)
        {
            this.WriteUTF(filePath.Path);
            this.WriteUTF(filePath.ProjectFullName);
        }

        public void Flush()
        {
            // A stream that can't be written has no writer, so there is nothing to flush.
            if (this.writer != null)
            {
                this.writer.Flush();
            }
        }
    }
}
