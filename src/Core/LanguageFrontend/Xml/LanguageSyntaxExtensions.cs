using Telerik.JustCode.CommonLanguageModel.Abstraction;

namespace Telerik.JustCode.LanguageFrontend.Xml
{
    /// <summary>
    /// The syntax of the language of a tree: the XML syntax for the languages of the XML family, none for the others.
    /// </summary>
    public static class LanguageSyntaxExtensions
    {
        public static XmlSyntax GetSyntax(this ILanguage language)
        {
            var xmlLanguage = language as XmlLanguage;
            return xmlLanguage != null ? xmlLanguage.GetSyntax() : null;
        }
    }
}
