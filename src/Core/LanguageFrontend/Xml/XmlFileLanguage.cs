/*
 * Parses .xml, .config, .xsd and .xslt files into XML trees through the shared XML tree builder,
 * one tree per file.
 */
using System.Collections.Generic;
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
        private static readonly XmlLanguage treeLanguage = new XmlLanguage(LanguageNames.Xml, false, false);

        public XmlFileLanguage(Model model)
            : base(model, LanguageNames.Xml, ".xml", ".config", ".xsd", ".xslt")
        {
        }

        public override List<SyntaxTree> Parse(FileEntry file, string content)
        {
            // The builder sets identifiers on names only when the model it gets is not null, and
            // reads null content as an empty document.
            return XmlTreeBuilder.Parse(this.Model ?? file.Model, file, content, treeLanguage);
        }
    }
}
