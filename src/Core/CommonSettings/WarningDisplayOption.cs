namespace Telerik.JustCode.CommonSettings
{
    /// <summary>
    /// How the problems of a code marker group are shown.
    /// </summary>
    public enum WarningDisplayOption
    {
        Error,
        Warn,
        Skip
    }
}
