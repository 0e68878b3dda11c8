using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Settings;

namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// A file as an analyzer sees it: its path and project, its settings and the user interface
    /// its results go to.
    /// </summary>
    public partial class FileModel
    {
        public FilePath FilePath
        {
            get { return this.file.GetFilePath(); }
        }

        public string ProjectFullName
        {
            get { return this.file.GetFilePath().ProjectFullName; }
        }

        /// <summary>
        /// True for a file of a web site (a project without a project file); the engine opens none.
        /// </summary>
        public bool IsWebSiteFile
        {
            get { return false; }
        }

        public UserSettingsObjectProvider UserSettings
        {
            get { return new UserSettingsObjectProvider(this.file.Model.settingscallback, this.file.GetFilePath()); }
        }

        public UIProcess UIProcess
        {
            get { return this.solutionModel.UIProcess; }
        }
    }
}
