using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.LanguageFrontend.Asp
{
    /// <summary>
    /// The file language of ASP.NET page, control and master page files.
    /// </summary>
    public class AspFileLanguage : FileLanguage
    {
        public AspFileLanguage(Model model)
            : base(model, FileLanguageNames.Asp, ".aspx", ".ascx", ".master")
        {
        }
    }
}
