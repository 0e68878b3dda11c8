using Telerik.JustCode.LanguageFrontend.CSharp;

namespace Telerik.JustCode.Formatter.CSharp
{
    /// <summary>
    /// Syntax tags of the code trees by language.
    /// </summary>
    internal static class NodeType
    {
        /// <summary>
        /// Syntax tags of the C# code tree read by the type arguments wrapping provider.
        /// </summary>
        internal enum CSharp
        {
            LessThanToken = CSTags.LessThan,
            GreaterThanToken = CSTags.GreaterThan,
            CommaToken = CSTags.Comma,
            InvocationExpression = CSTags.SimpleInvocation,
            SimpleMemberAccessExpression = CSTags.MemberAccess,
            PointerMemberAccessExpression = CSTags.PointerMemberAccess,
            TypeName = CSTags.GenericName,
            GenericName = CSTags.GenericName,
            QualifiedName = CSTags.QualifiedName,
            AliasQualifiedName = CSTags.AliasQualifiedName,
        }
    }
}
