using Telerik.JustCode.LanguageFrontend.Xml;

namespace Telerik.JustCode.CommonLanguageModel.Data.Core
{
    /// <summary>
    /// Syntax tags of the XML trees that the XML formatter reads by name.
    /// </summary>
    public static class XmlSyntaxTags
    {
        public const int OPEN_TAG = XmlTags.StartTag;

        public const int START_OF_TAG = XmlTags.LessThan;

        public const int OPEN_BRACKET = XmlTags.LessThanSlash;

        public const int CLOSE_BRACKET = XmlTags.GreaterThan;

        public const int EMPTY_TAG = XmlTags.SlashGreaterThan;

        public const int CONTENT = XmlTags.Content;

        public const int COMMENT = XmlTags.Comment;

        public const int WHITESPACE = XmlTags.WhiteSpace;
    }
}
