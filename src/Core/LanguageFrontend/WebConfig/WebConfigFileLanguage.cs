/*
 * Parses web.config files into XML trees through the shared XML tree builder, under a tree
 * language of their own name.
 */
using System.Collections.Generic;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.LanguageFrontend.Xml;

namespace Telerik.JustCode.LanguageFrontend.WebConfig
{
    /// <summary>
    /// The file language of the web.config file.
    /// </summary>
    public class WebConfigFileLanguage : FileLanguage
    {
        /// <summary>
        /// Not HTML, so names match by case and no element is void or raw text; one instance serves
        /// every file.
        /// </summary>
        private static readonly XmlLanguage treeLanguage = new XmlLanguage(LanguageNames.WebConfig, false, false);

        public WebConfigFileLanguage(Model model)
            : base(model, FileLanguageNames.WebConfig, "web.config")
        {
        }

        public override List<SyntaxTree> Parse(FileEntry file, string content)
        {
            // Uses the file's model when this language has none.
            return XmlTreeBuilder.Parse(this.Model ?? file.Model, file, content, treeLanguage);
        }
    }
}
