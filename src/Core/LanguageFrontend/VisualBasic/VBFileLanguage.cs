using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.LanguageFrontend.VisualBasic
{
    /// <summary>
    /// The file language of Visual Basic files.
    /// </summary>
    public class VBFileLanguage : FileLanguage
    {
        public VBFileLanguage(Model model)
            : base(model, FileLanguageNames.VisualBasic, ".vb")
        {
        }
    }
}
