namespace Telerik.JustCode.CommonLanguageModel.Core
{
    /// <summary>
    /// What an identifier of the code refers to, as the semantic analysis of its tree finds it.
    /// </summary>
    public enum ReferenceKind
    {
        None,
        OperatorNew,
        StaticReferenceField,
        StaticReferenceProperty,
        InstanceMethod,
        StaticReferenceMethod,
        Delegate,
        StaticGenericReferenceMethod,
        MemberAccessExpr,
        Namespace,
        GenericParameter,
        GetAccessorInCall,
        GetAccessorInAssignment,
        GetAccessorInPreIncDec,
        GetAccessorInPostIncDec,
        GetAccessorInCompoundAssignment,
        GetAccessorInDelete,
        Type,
        LocalVariable,
        Parameter
    }
}
