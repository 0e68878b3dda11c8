namespace Telerik.JustCode.Settings
{
    /// <summary>
    /// Which settings have changed.
    /// </summary>
    public enum SettingsChangedArgs
    {
        GlobalSettings,
        SolutionSharedSettings,
        SolutionUserSettings,
        ProjectSettings
    }
}
