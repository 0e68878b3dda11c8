using Telerik.JustCode.LanguageFrontend.Xml;

namespace Telerik.JustCode.CommonLanguageModel.Language.Xml.TS
{
    /// <summary>
    /// Syntax tags of the XML trees, read as numbers by the XML formatter.
    /// </summary>
    public enum XmlSyntaxTagConstants
    {
        ElementNode = XmlTags.Element,
        EmptyElementNode = XmlTags.EmptyElement,
        ElementNameNode = XmlTags.QualifiedName,
        ContentNode = XmlTags.Content,
        WhiteSpaceNode = XmlTags.WhiteSpace,
        TextWrapNode = XmlTags.TextWrap,
        AttributeDeclNode = XmlTags.AttributeDeclaration,
        SingleInterpolatedCodeNode = XmlTags.SingleInterpolatedCode,
    }
}
