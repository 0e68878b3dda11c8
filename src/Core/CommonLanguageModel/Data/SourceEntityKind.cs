/*
 * The kinds that a SourceEntity's Kind and ContainerKind take: code elements, their declarations,
 * and markup parts such as tags and attributes. SourceEntityFactory sets only Class, Constructor,
 * Property or Method, and Class as the container kind.
 */
namespace Telerik.JustCode.CommonLanguageModel.Data
{
    /// <summary>
    /// What a source entity is.
    /// </summary>
    public enum SourceEntityKind
    {
        Namespace,
        Project,
        Class,
        Interface,
        Enum,
        Field,
        Method,
        Property,
        Event,
        Constructor,
        LocalVariable,
        NamespaceDeclaration,
        ClassDeclaration,
        InterfaceDeclaration,
        EnumDeclaration,
        FieldDeclaration,
        MethodDeclaration,
        ConstructorDeclaration,
        PropertyDeclaration,
        EventDeclaration,
        Keyword,
        Remark,
        Attribute,
        Tag,
        TagAttribute,
        TagAttributeValue,
        CodeBehindEvent,
        CodeBehindMethod,
    }
}
