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
            LessThanToken = 44,
            GreaterThanToken = 48,
            CommaToken = 157,
            InvocationExpression = 241,
            SimpleMemberAccessExpression = 244,
            PointerMemberAccessExpression = 245,
            TypeName = 302,
            GenericName = 302,
            QualifiedName = 307,
            AliasQualifiedName = 306,
        }
    }
}
