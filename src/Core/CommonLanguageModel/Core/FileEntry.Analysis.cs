namespace Telerik.JustCode.CommonLanguageModel.Core
{
    /// <summary>
    /// The project a file belongs to, as its path names it, and how the engine analyzes it.
    /// </summary>
    public partial class FileEntry
    {
        /// <summary>
        /// True while the engine analyzes the file as one open in the editor (its results are shown
        /// in the editor).
        /// </summary>
        public bool AnalyzeAsOpenFile { get; set; }

        public string ProjectName
        {
            get { return this.filePath.ProjectName; }
        }

        /// <summary>
        /// The full name of the file's project; empty when the path names none.
        /// </summary>
        public string ProjectIdentifier
        {
            get { return this.filePath.ProjectFullName ?? string.Empty; }
        }

        /// <summary>
        /// True when the file's path names its project.
        /// </summary>
        public bool IsProjectFile
        {
            get { return !string.IsNullOrEmpty(this.filePath.ProjectFullName); }
        }
    }
}
