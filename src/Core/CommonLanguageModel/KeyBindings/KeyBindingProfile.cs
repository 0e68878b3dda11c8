namespace Telerik.JustCode.CommonLanguageModel.KeyBindings
{
    /// <summary>
    /// The set of default key bindings the user chose, after the tool whose keys it follows.
    /// </summary>
    public enum KeyBindingProfile
    {
        JustCode,
        CodeRush,
        VisualStudio,
        Visual_Studio = VisualStudio,
        ResharperOrSimilar,
        Resharper = ResharperOrSimilar,
        Emacs,
        Eclipse,
    }
}
