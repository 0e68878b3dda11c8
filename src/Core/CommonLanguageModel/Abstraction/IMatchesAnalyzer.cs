namespace Telerik.JustCode.CommonLanguageModel.Abstraction
{
    /// <summary>
    /// Finds the matching constructs of a language (braces, tags...). A language of this build that has none answers null.
    /// </summary>
    public interface IMatchesAnalyzer
    {
    }
}
