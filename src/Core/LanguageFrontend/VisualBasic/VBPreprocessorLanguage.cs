using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;

namespace Telerik.JustCode.LanguageFrontend.VisualBasic
{
    /// <summary>
    /// The language of the preprocessor tree of a Visual Basic file.
    /// </summary>
    public class VBPreprocessorLanguage : ILanguage
    {
        public string GetNameString()
        {
            return LanguageNames.VisualBasicPreprocessor;
        }
    }
}
