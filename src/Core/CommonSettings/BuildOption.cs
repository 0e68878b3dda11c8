namespace Telerik.JustCode.CommonSettings
{
    /// <summary>
    /// What the test runner builds before a run.
    /// </summary>
    public enum BuildOption
    {
        WholeSolutionIfChanged
    }
}
