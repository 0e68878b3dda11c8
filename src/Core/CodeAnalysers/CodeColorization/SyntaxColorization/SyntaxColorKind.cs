namespace CodeAnalysers.CodeColorization.SyntaxColorization
{
    /// <summary>
    /// The colour of an identifier: what the name refers to.
    /// </summary>
    public enum SyntaxColorKind
    {
        MethodReferenceColor,
        ExtensionMethodReferenceColor,
        ConstReferenceColor,
        EventReferenceColor,
        PropertyOrField,
        LocalVariableReferenceColor,
        ParameterReferenceColor,
        NamespaceReferenceColor,
        TypeReferenceColor,
        GenericParameterReferenceColor,
        AccessorReferenceColor
    }
}
