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

        void WriteRawUserSettings(Stream stream);

        IUserSettings GetSettingsFromStream(Stream stream);

        Stream ReadRawUserSettings();

        void EngineSolutionOpened(string slnPath);

        /// <summary>
        /// The open solution's file was renamed (full paths): its settings files are renamed with it.
        /// </summary>
        void OnSolutionRenamed(string oldName, string newName);

        /// <summary>
        /// A project's file was renamed (full paths): its settings file is renamed with it.
        /// </summary>
        void OnProjectRenamed(string oldName, string newName);

        IUserSettings GetUserSettings();

        IEnumerable<OptionUIInfo> GetModifiedSettingsUIInfo(IUserSettings modified);

        void SaveUserSettings(IUserSettings userSettings);

        void SaveSettings();

        void RegisterUserSettingObjectTypes(IEnumerable<Type> types);

        void RegisterSolutionSharedSettingObjectTypes(IEnumerable<Type> types);

        void RegisterSolutionUserSettingObjectTypes(IEnumerable<Type> types);

        void RegisterProjectSettingObjectTypes(IEnumerable<Type> types);

        void RegisterDefaultValueProvider(FieldInfo member, IDefaultValueProvider defaultValueProvider);

        void ClearCache();
    }
}
