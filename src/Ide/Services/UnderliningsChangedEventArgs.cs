/*
 * Carries the path of the file whose underlinings were set or cleared, for handlers of
 * UnderliningsChanged.
 */
using System;
using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// The file whose underlinings changed.
    /// </summary>
    public class UnderliningsChangedEventArgs : EventArgs
    {
        public UnderliningsChangedEventArgs(FilePath filePath)
        {
            this.FilePath = filePath;
        }

        public FilePath FilePath { get; private set; }
    }
}
