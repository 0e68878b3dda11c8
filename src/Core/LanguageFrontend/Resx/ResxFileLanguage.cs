/*
 * Ties the resource file language name to the .resx extension for a model; the class adds no
 * members beyond its constructor.
 */
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.LanguageFrontend.Resx
{
    /// <summary>
    /// The file language of resource files.
    /// </summary>
    public class ResxFileLanguage : FileLanguage
    {
        public ResxFileLanguage(Model model)
            : base(model, FileLanguageNames.Resx, ".resx")
        {
        }
    }
}
