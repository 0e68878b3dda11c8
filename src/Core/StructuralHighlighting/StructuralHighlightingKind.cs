/*
 * Lists the kinds of code element that a structural highlighting span can mark. Each
 * StructuralHighlightingCodeSpan carries one of them as its HighlightingKind, next to a
 * StructuralHighlightingType, and StructuralHighlightingData sends all of a file's spans together.
 */
namespace Telerik.JustCode.StructuralHighlighting
{
    /// <summary>
    /// The kinds of code element that structural highlighting can mark.
    /// </summary>
    public enum StructuralHighlightingKind
    {
        /// <summary>
        /// The members have no explicit values, so they are numbered from 0 in declaration order:
        /// MethodReturnType is 0 and CssRule is 39. Inserting or reordering a member changes the
        /// number of every member after it.
        /// </summary>
        MethodReturnType,
        MethodParameterType,
        MethodLocalVariableType,
        MethodNewCall,
        MethodCall,
        NamespaceImportNameSpace,
        NamespaceImport,
        MethodStaticAccess,
        MethodInstanceAccess,
        MethodEvent,
        AsKeyword,
        NewKeyword,
        OfKeyword,
        PropertyAccess,
        MethodInvocationParentes,
        LambdaExpressionParameter,
        LocalVariableDeclaration,
        MethodLocalParameterDeclaration,
        MethodParameterDeclaration,
        DelegateDef,
        MethodNameTopLevel,
        LocalVariableLifetime,
        MethodLocalParameterLifetime,
        MethodParameterLifetime,
        LambdaExpressionParameterLifetime,
        FieldInitialization,
        FieldAccess,
        FieldDeclaration,
        FieldOrPropertyLifetime,
        ArgumentParameter,
        PropertyDeclaration,
        EmbeddedStatements,
        IfElseConnector,
        PropertyGetter,
        PropertySetter,
        EventAdd,
        EventRemove,
        EventRaise,
        XmlElement,
        CssRule
    }
}
