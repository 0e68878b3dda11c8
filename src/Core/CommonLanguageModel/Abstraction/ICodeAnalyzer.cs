namespace Telerik.JustCode.CommonLanguageModel.Abstraction
{
    /// <summary>
    /// The code analyzer of a language. A language of this build that has none answers null.
    /// </summary>
    public interface ICodeAnalyzer
    {
    }
}
