using Telerik.JustCode.LanguageFrontend.CSharp;

namespace Telerik.JustCode.Formatter.CSharp
{
    /// <summary>
    /// Syntax tags of the C# code tree read by the block formatter and the spacing providers. The block
    /// formatter picks the brace position and spacing of a block by the tag of the block's parent, so the
    /// body names stand for the tags of the declarations that own the bodies. INTERFACE_BODY and ENUM_MEMBER
    /// name no node: interface bodies are formatted as other type bodies, and enum members are fields whose
    /// commas are their sisters.
    /// </summary>
    internal static class CSharpSyntaxTags
    {
        public const int ENUM_MEMBER = -1;

        public const int INTERFACE_BODY = -1;

        public const int MBO_AssignmentOperator = CSTags.Assign;

        public const int MBO_AdditionOperator = CSTags.AddAssign;

        public const int MBO_AdditiveOperator = CSTags.SubtractAssign;

        public const int MBO_MultiplicativeOperator = CSTags.MultiplyAssign;

        public const int MBO_AndOperator = CSTags.AndAssign;

        public const int MBO_ExclusiveOrOperator = CSTags.ExclusiveOrAssign;

        public const int MBO_OrOperator = CSTags.OrAssign;

        public const int MBO_LeftShiftOperator = CSTags.LeftShiftAssign;

        public const int MBO_RightShiftOperator = CSTags.RightShiftAssign;

        public const int MBO_DotnetShiftOperator = CSTags.UnsignedRightShiftAssign;

        public const int MBO_NullCoalescingOperator = CSTags.CoalesceAssign;

        public const int MYP_QuestionMarkInTernaryOperator = CSTags.Question;

        public const int MYP_ColonInTernaryOperator = CSTags.Colon;

        public const int MYO_OpenBrace = CSTags.OpenBrace;

        public const int MYO_CloseBrace = CSTags.CloseBrace;

        public const int MYO_OpenParenthesis = CSTags.OpenParenthesis;

        public const int MYO_CloseParenthesis = CSTags.CloseParenthesis;

        public const int MBO_Comma = CSTags.Comma;

        public const int NAMESPACE_DECL = CSTags.Namespace;

        public const int MYP_NamespaceAliasDeclaration = CSTags.UsingAliasDirective;

        public const int ENUM_BODY = CSTags.Enum;

        public const int TYPE_BODY = CSTags.TypeBody;

        public const int CONSTRUCTOR_DECL = CSTags.Constructor;

        public const int DESTRUCTOR_DECL = CSTags.Destructor;

        public const int METHOD_DECL = CSTags.Method;

        public const int STATIC_CONSTRUCTOR_DECL = CSTags.StaticConstructor;

        public const int BLOCK = CSTags.Block;

        public const int CASE_LABEL = CSTags.CaseLabel;

        public const int DEFAULT_LABEL = CSTags.DefaultLabel;

        public const int SWITCH_STATEMENT = CSTags.SwitchStatement;

        public const int MYO_Invocation = CSTags.SimpleInvocation;

        public const int MYP_AttributeDeclaration = CSTags.AttributeList;

        public const int ACCESSOR_LIST = CSTags.AccessorList;

        public const int ACCESSOR_DECL = CSTags.Accessor;

        public const int MYO_Attribute = CSTags.Attribute;

        public const int INDEXER_DECL = CSTags.Indexer;

        public const int ANONYMOUS_METHOD_EXPR = CSTags.AnonymousMethod;

        public const int IMPLICIT_LAMBDA_EXPR = CSTags.ImplicitLambda;

        public const int EXPLICIT_LAMBDA_EXPR = CSTags.ExplicitLambda;

        public const int MYO_ElementAccessExpression = CSTags.ElementAccess;

        public const int PROPERTY_DECL = CSTags.Property;

        public const int MYO_ObjectCreationExpression = CSTags.ObjectCreation;
    }
}
