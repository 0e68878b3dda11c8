using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.LanguageFrontend.Dtd
{
    /// <summary>
    /// The file language of DTD files.
    /// </summary>
    public class DtdFileLanguage : FileLanguage
    {
        public DtdFileLanguage(Model model)
            : base(model, "DTD", ".dtd")
        {
        }
    }
}
