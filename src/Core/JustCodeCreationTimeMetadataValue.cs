namespace Telerik.JustCode
{
    /// <summary>
    /// Values of the "JustCodeCreationTimeMetadata" part metadata: JustCodeConfigAndTelerikThemeCreated is created once the configuration and theme are loaded, with the user settings (JustCodeCreationTime.AfterUserSettings).
    /// </summary>
    public enum JustCodeCreationTimeMetadataValue
    {
        JustCodeConfigAndTelerikThemeCreated = 2
    }
}
