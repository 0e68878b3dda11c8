namespace Telerik.JustCode.Formatter.CSharp
{
    /// <summary>
    /// The C# language model.
    /// </summary>
    internal static class CS
    {
        /// <summary>
        /// Syntax tags of the C# code tree read by the member reorderer.
        /// </summary>
        internal enum NodeType
        {
            PublicKeyword = 72,
            PrivateKeyword = 73,
            ProtectedKeyword = 74,
            InternalKeyword = 75,
            StaticKeyword = 76,
            ReadonlyKeyword = 77,
            ConstKeyword = 78,
            UsingDirective = 203,
            AttributeList = 282,
        }
    }
}
