namespace Telerik.JustCode.LanguageFrontend.Xml
{
    /// <summary>
    /// The syntax tags of the trees of the XML family (XML, HTML, XAML, web.config). The formatter of
    /// part 034 reads these numbers.
    /// </summary>
    internal static class XmlTags
    {
        // Tokens
        public const int LessThan = 1;
        public const int LessThanSlash = 2;
        public const int GreaterThan = 3;
        public const int SlashGreaterThan = 4;
        public const int Equal = 5;
        public const int Colon = 6;
        public const int Name = 7;
        public const int AttributeValue = 8;

        // Content
        public const int Text = 14;
        public const int WhiteSpace = 16;
        public const int Comment = 17;
        public const int CData = 18;
        public const int ProcessingInstruction = 19;
        public const int DocumentType = 20;

        // Constructs: a start tag is "< name attribute... >", an empty element "< name attribute... />",
        // an element "start-tag content end-tag", an end tag "</ name >" and a qualified name
        // "prefix : local" or "local".
        public const int StartTag = 200;
        public const int EmptyElement = 201;
        public const int QualifiedName = 202;
        public const int Attribute = 203;
        public const int EndTag = 207;
        public const int NoEndTag = 208;
        public const int Document = 209;
        public const int Element = 210;
        public const int Content = 211;

        // Nodes of the markup languages that embed code; the XML parser builds none of them.
        public const int TextWrap = 220;
        public const int AttributeDeclaration = 221;
        public const int SingleInterpolatedCode = 222;
    }
}
