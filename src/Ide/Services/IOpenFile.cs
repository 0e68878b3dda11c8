using System;
using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// A file open in an editor of the IDE, and the version of its text, which each change raises.
    /// </summary>
    public interface IOpenFile
    {
        FilePath FilePath { get; }

        long Version { get; }

        /// <summary>
        /// Raised after the text changed, with Version already raised.
        /// </summary>
        event EventHandler OpenFileModified;
    }
}
