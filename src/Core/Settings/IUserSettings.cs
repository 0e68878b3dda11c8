namespace Telerik.JustCode.Settings
{
    /// <summary>
    /// The settings objects of one settings file.
    /// </summary>
    public interface IUserSettings
    {
        ISettingsVersion VersionInfo { get; }

        T GetSettingObject<T>() where T : IUserSettingsObject;

        bool TryGetSettingObject<T>(out IUserSettingsObject userSetting) where T : IUserSettingsObject;
    }
}
