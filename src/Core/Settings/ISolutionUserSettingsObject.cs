namespace Telerik.JustCode.Settings
{
    /// <summary>
    /// A settings object stored per user and solution.
    /// </summary>
    public interface ISolutionUserSettingsObject : IUserSettingsObject
    {
    }
}
