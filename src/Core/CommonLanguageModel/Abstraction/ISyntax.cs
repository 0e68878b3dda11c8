namespace Telerik.JustCode.CommonLanguageModel.Abstraction
{
    /// <summary>
    /// The syntax table of a language: its token and node kinds.
    /// </summary>
    public interface ISyntax
    {
    }
}
