using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.LanguageFrontend.Ashx
{
    /// <summary>
    /// The file language of ASP.NET handler and web service files.
    /// </summary>
    public class AshxFileLanguage : FileLanguage
    {
        public AshxFileLanguage(Model model)
            : base(model, FileLanguageNames.Ashx, ".ashx", ".asmx")
        {
        }
    }
}
