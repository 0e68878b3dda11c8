namespace Telerik.JustCode.CommonLanguageModel.KeyBindings
{
    /// <summary>
    /// Where in the IDE a key binding is in force.
    /// </summary>
    public enum KeyBindingScope
    {
        TextEditor,
        Global,
    }
}
