namespace Telerik.JustCode.Settings
{
    /// <summary>
    /// A settings object that can also be stored in the settings file shared by a solution.
    /// </summary>
    public interface ISharedSettingObject : IUserSettingsObject
    {
    }
}
