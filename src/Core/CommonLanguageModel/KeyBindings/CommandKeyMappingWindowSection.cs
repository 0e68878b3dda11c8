using System;

namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// The sections of the key mapping window that list a command; None keeps it out of the window.
    /// </summary>
    [Flags]
    public enum CommandKeyMappingWindowSection
    {
        None = 0,
        Editor = 1 << 0,
        File = 1 << 1,
        CodeRefactor = 1 << 2,
        LocalRefactorings = 1 << 3,
        TextEditor = 1 << 4,
        Solution = 1 << 5,
        ThisWindow = 1 << 6,
        Other = 1 << 7,
    }
}
