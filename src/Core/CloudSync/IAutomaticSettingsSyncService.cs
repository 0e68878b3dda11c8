namespace Telerik.JustCode.CloudSync
{
    /// <summary>
    /// Runs the settings sync in the background, without the options pages.
    /// </summary>
    public interface IAutomaticSettingsSyncService
    {
    }
}
