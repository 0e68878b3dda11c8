using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;

namespace Telerik.JustCode.LanguageFrontend.CSharp
{
    /// <summary>
    /// The language of the comments tree of a C# file.
    /// </summary>
    public class CSCommentsLanguage : ILanguage
    {
        public string GetNameString()
        {
            return LanguageNames.CSharpComment;
        }
    }
}
