using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.CommonLanguageModel.Settings
{
    /// <summary>
    /// The settings objects in force for one file, read through the engine's settings callback.
    /// </summary>
    public class UserSettingsObjectProvider : IUserSettingsObjectProvider
    {
        private readonly SettingsCallback settings;
        private readonly FilePath filePath;

        public UserSettingsObjectProvider(SettingsCallback settings, FilePath filePath)
        {
            this.settings = settings;
            this.filePath = filePath;
        }

        public T Get<T>() where T : IUserSettingsObject
        {
            return this.settings.Get<T>(this.filePath);
        }
    }
}
