namespace Telerik.JustCode.UserInterface.Configuration
{
    /// <summary>
    /// A part that registers its options pages; the application core imports them all at start.
    /// </summary>
    public interface ISettingDescriptorsProvider
    {
        void RegisterSettings(IUserConfigurationService globalConfigurationService, ISharedConfigurationService sharedConfigurationService);
    }
}
