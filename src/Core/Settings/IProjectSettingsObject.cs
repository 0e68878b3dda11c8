namespace Telerik.JustCode.Settings
{
    /// <summary>
    /// A settings object stored in the settings file of a project.
    /// </summary>
    public interface IProjectSettingsObject : IUserSettingsObject
    {
    }
}
