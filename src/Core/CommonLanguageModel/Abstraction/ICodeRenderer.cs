namespace Telerik.JustCode.CommonLanguageModel.Abstraction
{
    /// <summary>
    /// Renders code of a language as text. A language of this build that has none answers null.
    /// </summary>
    public interface ICodeRenderer
    {
    }
}
