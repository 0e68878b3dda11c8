namespace Telerik.JustCode.CommonLanguageModel.Data
{
    /// <summary>
    /// How the code on a result's line uses the entity searched for.
    /// </summary>
    public enum LineContentAccessType
    {
        None,
    }
}
