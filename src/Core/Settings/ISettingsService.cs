using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Telerik.JustCode.Settings.UI;

namespace Telerik.JustCode.Settings
{
    /// <summary>
    /// Keeps the settings files: user, solution shared, solution user and project settings.
    /// </summary>
    public interface ISettingsService : ISettingsProvider
    {
        event EventHandler<SettingsChangedEventArgs> SettingsChanged;

        Guid SettingsTimestamp { get; }

        Version SettingsVersion { get; }

        bool AreSolutionSettingsReadOnly { get; }

        bool HasSolutionSharedSettings { get; }

        void OnSolutionRenamed(string oldName, string newName);

        void OnProjectRenamed(string oldName, string newName);

        void WriteRawUserSettings(Stream stream);

        IUserSettings GetSettingsFromStream(Stream stream);

        Stream ReadRawUserSettings();

        void EngineSolutionOpened(string slnPath);

        IUserSettings GetUserSettings();

        IUserSettings GetDefaultUserSettings();

        IUserSettings GetDefaultSolutionSharedSettings();

        IEnumerable<OptionUIInfo> GetModifiedSettingsUIInfo(IUserSettings modified);

        void SaveUserSettings(IUserSettings userSettings);

        void SaveProjectSettings(string projectPath, IUserSettings settings, bool forceIfReadonly);

        void SaveSettings();

        void RegisterUserSettingObjectTypes(IEnumerable<Type> types);

        void RegisterSolutionSharedSettingObjectTypes(IEnumerable<Type> types);

        void RegisterSolutionUserSettingObjectTypes(IEnumerable<Type> types);

        void RegisterProjectSettingObjectTypes(IEnumerable<Type> types);

        void RegisterDefaultValueProvider(FieldInfo member, IDefaultValueProvider defaultValueProvider);

        void ClearCache();

        void SaveSolutionSharedSettings(IUserSettings sharedSettings, bool forceIfReadonly);

        bool AreProjectSettingsReadonly(string projectPath);

        IUserSettings GetSolutionSharedSettings();

        IUserSettings GetProjectSettings(string projectPath);
    }
}
