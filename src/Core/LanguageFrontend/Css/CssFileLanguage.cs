using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.LanguageFrontend.Css
{
    /// <summary>
    /// The file language of CSS files.
    /// </summary>
    public class CssFileLanguage : FileLanguage
    {
        public CssFileLanguage(Model model)
            : base(model, FileLanguageNames.Css, ".css")
        {
        }
    }
}
