using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;

namespace Telerik.JustCode.LanguageFrontend.VisualBasic
{
    /// <summary>
    /// The language of the comments tree of a Visual Basic file.
    /// </summary>
    public class VBCommentsLanguage : ILanguage
    {
        public string GetNameString()
        {
            return LanguageNames.VisualBasicComment;
        }
    }
}
