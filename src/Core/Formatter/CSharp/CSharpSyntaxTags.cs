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

        public const int MBO_AssignmentOperator = 7;

        public const int MBO_AdditionOperator = 8;

        public const int MBO_AdditiveOperator = 9;

        public const int MBO_MultiplicativeOperator = 10;

        public const int MBO_AndOperator = 11;

        public const int MBO_ExclusiveOrOperator = 12;

        public const int MBO_OrOperator = 13;

        public const int MBO_LeftShiftOperator = 14;

        public const int MBO_RightShiftOperator = 15;

        public const int MBO_DotnetShiftOperator = 16;

        public const int MBO_NullCoalescingOperator = 17;

        public const int MYP_QuestionMarkInTernaryOperator = 26;

        public const int MYP_ColonInTernaryOperator = 31;

        public const int MYO_OpenBrace = 150;

        public const int MYO_CloseBrace = 151;

        public const int MYO_OpenParenthesis = 154;

        public const int MYO_CloseParenthesis = 155;

        public const int MBO_Comma = 157;

        public const int NAMESPACE_DECL = 201;

        public const int MYP_NamespaceAliasDeclaration = 204;

        public const int ENUM_BODY = 207;

        public const int TYPE_BODY = 211;

        public const int CONSTRUCTOR_DECL = 212;

        public const int DESTRUCTOR_DECL = 215;

        public const int BLOCK = 219;

        public const int CASE_LABEL = 229;

        public const int DEFAULT_LABEL = 230;

        public const int SWITCH_STATEMENT = 233;

        public const int MYO_Invocation = 241;

        public const int MYP_AttributeDeclaration = 282;

        public const int ACCESSOR_LIST = 290;

        public const int ACCESSOR_DECL = 291;

        public const int MYO_Attribute = 310;

        public const int INDEXER_DECL = 313;

        public const int ANONYMOUS_METHOD_EXPR = 319;

        public const int IMPLICIT_LAMBDA_EXPR = 324;

        public const int EXPLICIT_LAMBDA_EXPR = 325;

        public const int MYO_ElementAccessExpression = 330;

        public const int PROPERTY_DECL = 339;

        public const int MYO_ObjectCreationExpression = 340;
    }
}
