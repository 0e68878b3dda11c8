using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.Engine
{
    /// <summary>
    /// The host's access to the files open in its editors: the engine reads their text from here
    /// rather than from disk.
    /// </summary>
    public interface IOpenFileInterface
    {
        void FillSnapshot(FilePath path, out string content, out long version);

        long GetVersion(FilePath path);
    }
}
