using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;

namespace Telerik.JustCode.LanguageFrontend.VisualBasic
{
    /// <summary>
    /// The language of the code tree of a Visual Basic file.
    /// </summary>
    public class VBLanguage : ILanguage
    {
        public string GetNameString()
        {
            return LanguageNames.VisualBasic;
        }
    }
}
