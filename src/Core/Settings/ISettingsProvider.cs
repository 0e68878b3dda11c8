using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.Settings
{
    /// <summary>
    /// Gives the settings object in force for a file: project settings first, then the solution's shared
    /// settings, the solution's user settings and the user settings.
    /// </summary>
    public interface ISettingsProvider : IUserSettingsObjectProvider
    {
        T Get<T>(FilePath filePath) where T : IUserSettingsObject;
    }
}
