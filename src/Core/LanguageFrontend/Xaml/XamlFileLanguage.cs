using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.LanguageFrontend.Xaml
{
    /// <summary>
    /// The file language of XAML files.
    /// </summary>
    public class XamlFileLanguage : FileLanguage
    {
        public XamlFileLanguage(Model model)
            : base(model, FileLanguageNames.Xaml, ".xaml")
        {
        }
    }
}
