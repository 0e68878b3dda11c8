using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.LanguageFrontend.Dotnet
{
    /// <summary>
    /// The file language of compiled .NET assembly files.
    /// </summary>
    public class MetadataFileLanguage : FileLanguage
    {
        public MetadataFileLanguage(Model model)
            : base(model, LanguageNames.DotNetBinary, ".dll", ".exe")
        {
        }
    }
}
