namespace Telerik.JustCode.CommonLanguageModel.Data
{
    /// <summary>
    /// What a source entity is: a code element, a declaration of one, or a place in the text.
    /// </summary>
    public enum SourceEntityKind
    {
        None,
        Project,
        Namespace,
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
        CodeBehindMethod
    }
}
