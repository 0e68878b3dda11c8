/*
 * Gives the C# spacing and wrapping providers int names for the frontend's CSTags values, so a
 * provider compares a node's tag against these names rather than against CSTags directly. Being
 * const, each value is copied into the code that reads it at compile time, so a change in CSTags
 * takes effect there only on rebuilding it.
 */
using Telerik.JustCode.LanguageFrontend.CSharp;

namespace Telerik.JustCode.Formatter.CSharp
{
    /// <summary>
    /// Syntax tags of the C# code tree read by the spacing and wrapping providers; STAG_COMMENT names no node of the code tree.
    /// </summary>
    internal static class SyntaxTags
    {
        public const int STAG_COMMENT = -1;

        public const int COLON = CSTags.Colon;

        public const int OpenBracket = CSTags.OpenBracket;

        public const int CloseBracket = CSTags.CloseBracket;

        public const int ANGLE_R = CSTags.GreaterThan;

        public const int OpenBrace = CSTags.OpenBrace;

        public const int CloseBrace = CSTags.CloseBrace;

        public const int Comma = CSTags.Comma;

        public const int CS_OP_DOT = CSTags.Dot;

        public const int CLASS_DECLARATION = CSTags.Class;

        /// <summary>
        /// Holds the nested class tag, so a check against this name matches nested class nodes.
        /// </summary>
        public const int GENERIC_BASE_CLASS_DECLARATION = CSTags.NestedClass;

        public const int METHOD_DECLARATION = CSTags.Method;

        public const int PARAMETERS_CLAUSE = CSTags.ParameterList;

        public const int PARAMETERS_DECLARATION = CSTags.Parameter;

        public const int EXTENDS_CLAUSE = CSTags.BaseList;

        public const int TYPE_PARAMETERS = CSTags.TypeParameterList;

        public const int TYPE_NAME_WITH_TYPE_CONSTRAINT = CSTags.TypeParameter;

        public const int TYPE_ARGUMENTS = CSTags.TypeArgumentList;

        /// <summary>
        /// Same value as NodeType.CSharp.GenericName, so both names match the same nodes.
        /// </summary>
        public const int TYPE_NAME_WITH_TYPE_ARGUMENTS = CSTags.GenericName;

        /// <summary>
        /// Holds the nested delegate tag, not the method tag.
        /// </summary>
        public const int NON_METHOD_DECLARATION = CSTags.NestedDelegate;

        public const int CLASS_DECLARATION_USING_PRIMARYCTORINITIALIZER = CSTags.NestedStruct;

        public const int DELEGATE_TYPE_DECLARATION = CSTags.Delegate;

        public const int STRUCT_DECLARATION = CSTags.Struct;

        public const int BOUNDS_CLAUSE_CONSTRAINT = CSTags.ConstraintClause;
    }
}
