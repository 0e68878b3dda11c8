namespace Telerik.JustCode.Settings
{
    /// <summary>
    /// Gives the settings objects in force where it is asked (for a file model: the settings of that file).
    /// </summary>
    public interface IUserSettingsObjectProvider
    {
        T Get<T>() where T : IUserSettingsObject;
    }
}
