/*
 * Maps the names that the assignment formatter and the type parameters wrapping provider read to
 * C# tree tags. Several names share a tag, and three of them hold fixed negative numbers instead
 * of a CSTags value.
 */
using Telerik.JustCode.LanguageFrontend.CSharp;

namespace Telerik.JustCode.Formatter.CSharp
{
    /// <summary>
    /// Syntax tags of the C# code tree read by the assignment formatter and the type parameters wrapping provider; the procedure and function declarations are of no construct of C#.
    /// </summary>
    internal static class CSharpTags
    {
        public const int OpenAngle = CSTags.LessThan;

        public const int CloseAngle = CSTags.GreaterThan;

        public const int Comma = CSTags.Comma;

        /// <summary>
        /// UsingDirective holds CSTags.UsingAliasDirective, not CSTags.UsingDirective.
        /// </summary>
        public const int UsingDirective = CSTags.UsingAliasDirective;

        public const int ClassDeclaration = CSTags.Class;

        public const int InterfaceDeclaration = CSTags.Interface;

        public const int EnumDeclaration = CSTags.Enum;

        public const int MethodDeclaration = CSTags.Method;

        /// <summary>
        /// Each assignment name below, from SimpleAssignmentExpression through
        /// RightShiftAssignmentExpression, has the same Assignment tag. A check against the tag
        /// alone therefore treats "x = y" and "x += y" alike.
        /// </summary>
        public const int SimpleAssignmentExpression = CSTags.Assignment;

        public const int AddAssignmentExpression = CSTags.Assignment;

        public const int SubtractAssignmentExpression = CSTags.Assignment;

        public const int MultiplyAssignmentExpression = CSTags.Assignment;

        public const int DivideAssignmentExpression = CSTags.Assignment;

        public const int ModuloAssignmentExpression = CSTags.Assignment;

        public const int ExpandedAndAssignmentExpression = CSTags.Assignment;

        public const int ExpandedOrAssignmentExpression = CSTags.Assignment;

        public const int ExpandedXorAssignmentExpression = CSTags.Assignment;

        public const int LeftShiftAssignmentExpression = CSTags.Assignment;

        public const int RightShiftAssignmentExpression = CSTags.Assignment;

        public const int TypeParameter = CSTags.TypeParameter;

        /// <summary>
        /// TypeName holds the GenericName tag.
        /// </summary>
        public const int TypeName = CSTags.GenericName;

        public const int DelegateDeclaration = CSTags.Delegate;

        public const int StructDeclaration = CSTags.Struct;

        /// <summary>
        /// ProcedureDeclaration, FunctionDeclaration and GlobalMethodDeclaration take -2, -3 and
        /// -1, which are distinct from each other; -1 is also the value that CSharpSyntaxTags gives
        /// ENUM_MEMBER and INTERFACE_BODY.
        /// </summary>
        public const int ProcedureDeclaration = -2;

        public const int FunctionDeclaration = -3;

        public const int GlobalMethodDeclaration = -1;
    }
}
