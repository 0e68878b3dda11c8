using System;
using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// The file an editor event concerns.
    /// </summary>
    public class FilePathEventArgs : EventArgs
    {
        public FilePathEventArgs(FilePath filePath)
        {
            this.FilePath = filePath;
        }

        public FilePath FilePath { get; private set; }
    }
}
