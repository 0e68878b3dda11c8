namespace Telerik.JustCode
{
    /// <summary>
    /// Values of the "JustCodeCreationTimeMetadata" part metadata that services give: Low is created when the parts are composed (JustCodeCreationTime.Compose).
    /// </summary>
    public enum ServicesCreationTime
    {
        Low = 1
    }
}
