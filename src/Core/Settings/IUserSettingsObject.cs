namespace Telerik.JustCode.Settings
{
    /// <summary>
    /// A settings object stored in the user settings file. Exported to MEF under this type to be registered.
    /// </summary>
    public interface IUserSettingsObject
    {
    }
}
