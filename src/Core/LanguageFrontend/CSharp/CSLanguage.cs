using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;

namespace Telerik.JustCode.LanguageFrontend.CSharp
{
    /// <summary>
    /// The language of the code tree of a C# file.
    /// </summary>
    public class CSLanguage : ILanguage
    {
        public string GetNameString()
        {
            return LanguageNames.CSharp;
        }
    }
}
