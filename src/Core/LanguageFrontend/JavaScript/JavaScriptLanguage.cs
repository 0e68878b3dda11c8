using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;

namespace Telerik.JustCode.LanguageFrontend.JavaScript
{
    /// <summary>
    /// The language of the code tree of a JavaScript file.
    /// </summary>
    public class JavaScriptLanguage : ILanguage
    {
        public string GetNameString()
        {
            return LanguageNames.JavaScript;
        }
    }
}
