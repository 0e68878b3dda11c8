using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.LanguageFrontend.WebConfig
{
    /// <summary>
    /// The file language of the web.config file.
    /// </summary>
    public class WebConfigFileLanguage : FileLanguage
    {
        public WebConfigFileLanguage(Model model)
            : base(model, FileLanguageNames.WebConfig, "web.config")
        {
        }
    }
}
