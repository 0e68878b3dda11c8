using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.LanguageFrontend.Xml
{
    /// <summary>
    /// The file language of XML files.
    /// </summary>
    public class XmlFileLanguage : FileLanguage
    {
        public XmlFileLanguage(Model model)
            : base(model, LanguageNames.Xml, ".xml", ".config", ".xsd", ".xslt")
        {
        }
    }
}
