namespace Telerik.JustCode
{
    /// <summary>
    /// Values of the "JustCodeCreationTimeMetadata" part metadata: After is created once the user settings are
    /// loaded (JustCodeCreationTime.AfterUserSettings).
    /// </summary>
    public enum JustCodeAssemblyCreationTime
    {
        After = 2
    }
}
