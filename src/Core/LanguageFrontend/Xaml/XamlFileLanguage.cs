/*
 * Parses XAML files into XML trees through the shared XML tree builder.
 */
using System.Collections.Generic;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.LanguageFrontend.Xml;

namespace Telerik.JustCode.LanguageFrontend.Xaml
{
    /// <summary>
    /// The file language of XAML files.
    /// </summary>
    public class XamlFileLanguage : FileLanguage
    {
        /// <summary>
        /// Has the plain XML tree language's name and differs from it only by the XAML markup flag;
        /// not HTML, so names match by case.
        /// </summary>
        private static readonly XmlLanguage treeLanguage = new XmlLanguage(LanguageNames.Xml, false, true);

        public XamlFileLanguage(Model model)
            : base(model, FileLanguageNames.Xaml, ".xaml")
        {
        }

        public override List<SyntaxTree> Parse(FileEntry file, string content)
        {
            return XmlTreeBuilder.Parse(this.Model ?? file.Model, file, content, treeLanguage);
        }
    }
}
