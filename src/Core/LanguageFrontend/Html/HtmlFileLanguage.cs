/*
 * Treats .html and .htm files as HTML and parses them with the XML tree builder, using one static
 * XmlLanguage configured for HTML that all instances share.
 */
using System.Collections.Generic;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.LanguageFrontend.Xml;

namespace Telerik.JustCode.LanguageFrontend.Html
{
    /// <summary>
    /// The file language of HTML files.
    /// </summary>
    public class HtmlFileLanguage : FileLanguage
    {
        private static readonly XmlLanguage treeLanguage = new XmlLanguage(LanguageNames.Html, true, false);

        public HtmlFileLanguage(Model model)
            : base(model, LanguageNames.Html, ".html", ".htm")
        {
        }

        public override List<SyntaxTree> Parse(FileEntry file, string content)
        {
            // The language's own model is used when it is set, and the file's model otherwise.
            return XmlTreeBuilder.Parse(this.Model ?? file.Model, file, content, treeLanguage);
        }
    }
}
