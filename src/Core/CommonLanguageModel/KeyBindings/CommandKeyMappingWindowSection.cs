namespace Telerik.JustCode.CommonLanguageModel.KeyBindings
{
    /// <summary>
    /// The section of the key mapping window that lists a command; None keeps it out of the window.
    /// </summary>
    public enum CommandKeyMappingWindowSection
    {
        None,
    }
}
