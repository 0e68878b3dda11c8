namespace Telerik.JustCode.CommonLanguageModel.Abstraction
{
    /// <summary>
    /// Analyzes the signatures of a language's members. A language of this build that has none answers null.
    /// </summary>
    public interface ISignatureAnalyzer
    {
    }
}
