namespace Telerik.JustCode.CommonLanguageModel.Data
{
    /// <summary>
    /// How the code on a result's line uses the entity searched for.
    /// </summary>
    [System.Flags]
    public enum LineContentAccessType
    {
        None,
        Read = 1,
        Write = 2,
    }
}
