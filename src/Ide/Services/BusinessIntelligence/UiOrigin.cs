namespace Telerik.JustCode.Services.BusinessIntelligence
{
    /// <summary>
    /// Where the user started a command from, as reported with its use.
    /// </summary>
    public enum UiOrigin
    {
        Command,
    }
}
