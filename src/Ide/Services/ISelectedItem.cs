using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// An item selected in the Solution Explorer, with the path of its file, folder or project file.
    /// </summary>
    public interface ISelectedItem
    {
        FilePath FilePath { get; }

        bool IsPhysicalFile();

        bool IsPhysicalFolder();

        /// <summary>
        /// A file of a solution folder.
        /// </summary>
        bool IsSolutionItem();

        bool IsProject();
    }
}
