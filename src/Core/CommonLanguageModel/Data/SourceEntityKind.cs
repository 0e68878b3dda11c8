namespace Telerik.JustCode.CommonLanguageModel.Data
{
    /// <summary>
    /// What a source entity is.
    /// </summary>
    public enum SourceEntityKind
    {
        Namespace,
        Project,
        Method,
        Property,
        None,
        Class,
        Interface,
        Enum,
        Field,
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
