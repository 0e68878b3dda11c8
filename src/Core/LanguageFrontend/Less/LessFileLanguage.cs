using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.LanguageFrontend.Less
{
    /// <summary>
    /// The file language of LESS files.
    /// </summary>
    public class LessFileLanguage : FileLanguage
    {
        public LessFileLanguage(Model model)
            : base(model, FileLanguageNames.Less, ".less")
        {
        }
    }
}
