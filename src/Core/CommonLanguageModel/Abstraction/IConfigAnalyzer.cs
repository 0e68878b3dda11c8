namespace Telerik.JustCode.CommonLanguageModel.Abstraction
{
    /// <summary>
    /// Analyzes the configuration files of a language. A language of this build that has none answers null.
    /// </summary>
    public interface IConfigAnalyzer
    {
    }
}
