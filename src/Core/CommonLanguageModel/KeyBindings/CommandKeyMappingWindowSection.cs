namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// The section of the key mapping window that lists a command; None keeps it out of the window.
    /// </summary>
    public enum CommandKeyMappingWindowSection
    {
        None,
        TextEditor,
        Editor,
        CodeRefactor,
        LocalRefactorings,
        File,
        Solution,
        ThisWindow,
        Other,
    }
}
