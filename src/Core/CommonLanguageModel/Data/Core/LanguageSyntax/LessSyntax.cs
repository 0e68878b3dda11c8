using Telerik.JustCode.CommonLanguageModel.Abstraction;

namespace Telerik.JustCode.CommonLanguageModel.Data.Core.LanguageSyntax
{
    /// <summary>
    /// The syntax of LESS. Its token numbers are the LESS scanner's.
    /// </summary>
    public class LessSyntax : ISyntax
    {
    }
}
