using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.CommonLanguageModel
{
    public static class FileEntryExtensions
    {
        /// <summary>
        /// The file as an analyzer sees it, in a solution model of its own.
        /// </summary>
        public static FileModel FileModel(this FileEntry file)
        {
            return new FileModel(new SolutionModel(file.Model), file);
        }
    }
}
