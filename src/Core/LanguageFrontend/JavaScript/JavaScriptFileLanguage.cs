using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.LanguageFrontend.JavaScript
{
    /// <summary>
    /// The file language of JavaScript files.
    /// </summary>
    public class JavaScriptFileLanguage : FileLanguage
    {
        public JavaScriptFileLanguage(Model model)
            : base(model, FileLanguageNames.JavaScript, ".js")
        {
        }
    }
}
