using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;

namespace Telerik.JustCode.LanguageFrontend.JavaScript
{
    /// <summary>
    /// The language of the comments tree of a JavaScript file.
    /// </summary>
    public class JavaScriptCommentsLanguage : ILanguage
    {
        public string GetNameString()
        {
            return LanguageNames.JavaScriptComment;
        }
    }
}
