namespace Telerik.JustCode.CommonLanguageModel.Abstraction
{
    /// <summary>
    /// The family of languages a language belongs to.
    /// </summary>
    public enum LanguageFamily
    {
        Dotnet,
        Script,
        StyleSheet,
        Markup
    }
}
