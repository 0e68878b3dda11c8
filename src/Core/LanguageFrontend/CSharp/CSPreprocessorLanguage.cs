using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;

namespace Telerik.JustCode.LanguageFrontend.CSharp
{
    /// <summary>
    /// The language of the preprocessor tree of a C# file.
    /// </summary>
    public class CSPreprocessorLanguage : ILanguage
    {
        public string GetNameString()
        {
            return LanguageNames.CSharpPreprocessor;
        }
    }
}
