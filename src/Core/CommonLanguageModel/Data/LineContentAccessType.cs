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

        /// <summary>
        /// The engine knows how the line uses the entity; without it a result is only a reference.
        /// </summary>
        ExactAccess = 4,
        ReferenceAccess = 8,
        ReadAccess = Read | ExactAccess,
        WriteAccess = Write | ExactAccess,
        WriteAccessAndRead = Read | Write | ExactAccess,
    }
}
