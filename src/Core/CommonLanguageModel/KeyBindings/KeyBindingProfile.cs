namespace Telerik.JustCode.CommonLanguageModel.KeyBindings
{
    /// <summary>
    /// The set of default key bindings the user chose, after the tool whose keys it follows.
    /// Callers name some profiles in two ways; such names share one value.
    /// </summary>
    public enum KeyBindingProfile
    {
        JustCode,
        Default = JustCode,
        CodeRush,
        DevExpress = CodeRush,
        VisualStudio,
        Visual_Studio = VisualStudio,
        ResharperOrSimilar,
        Resharper = ResharperOrSimilar,
        Dev10,
        VisualAssist,
        SmartAssembly,
        Emacs,
        Eclipse,
    }
}
