using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.LanguageFrontend.Razor
{
    /// <summary>
    /// The file language of Razor files.
    /// </summary>
    public class RazorFileLanguage : FileLanguage
    {
        public RazorFileLanguage(Model model)
            : base(model, FileLanguageNames.Razor, ".cshtml", ".vbhtml")
        {
        }
    }
}
