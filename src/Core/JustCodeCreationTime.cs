namespace Telerik.JustCode
{
    /// <summary>
    /// Values of the "JustCodeCreationTimeMetadata" part metadata, which the module factory's catalog filters
    /// read as bit flags: 2 = created when a solution opens, 4 = created even when the extension is disabled.
    /// </summary>
    public enum JustCodeCreationTime
    {
        Lazy = 0,
        Compose = 1,
        AfterLoadingPackageSettings = 2,
        AfterUserSettings = 2
    }
}
