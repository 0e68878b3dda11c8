using Telerik.JustCode.CommonLanguageModel.Abstraction;

namespace Telerik.JustCode.LanguageFrontend.Xml
{
    /// <summary>
    /// The language of the tree of a file of the XML family: "XML" (XAML markup too), "HTML" or "web.config".
    /// </summary>
    public class XmlLanguage : ILanguage
    {
        private static readonly XmlSyntax syntax = new XmlSyntax();

        private readonly string name;

        public XmlLanguage(string name, bool isHtmlLanguage, bool isXamlMarkup)
        {
            this.name = name;
            this.IsHtmlLanguage = isHtmlLanguage;
            this.IsXamlMarkup = isXamlMarkup;
        }

        /// <summary>
        /// HTML: names match without regard to case, void elements have no end tag, attribute values may go unquoted.
        /// </summary>
        public bool IsHtmlLanguage { get; private set; }

        public bool IsXamlMarkup { get; private set; }

        public string GetNameString()
        {
            return this.name;
        }

        public XmlSyntax GetSyntax()
        {
            return syntax;
        }
    }
}
