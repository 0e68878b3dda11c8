using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;

namespace Telerik.JustCode.LanguageFrontend.Razor
{
    /// <summary>
    /// The language of the tree of a Razor file.
    /// </summary>
    public class RazorLanguage : ILanguage
    {
        public string GetNameString()
        {
            return LanguageNames.Razor;
        }
    }
}
