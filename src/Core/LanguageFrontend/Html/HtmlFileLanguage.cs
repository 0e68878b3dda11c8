using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.LanguageFrontend.Html
{
    /// <summary>
    /// The file language of HTML files.
    /// </summary>
    public class HtmlFileLanguage : FileLanguage
    {
        public HtmlFileLanguage(Model model)
            : base(model, LanguageNames.Html, ".html", ".htm")
        {
        }
    }
}
