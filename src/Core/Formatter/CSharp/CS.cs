using Telerik.JustCode.LanguageFrontend.CSharp;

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
            PublicKeyword = CSTags.PublicKeyword,
            PrivateKeyword = CSTags.PrivateKeyword,
            ProtectedKeyword = CSTags.ProtectedKeyword,
            InternalKeyword = CSTags.InternalKeyword,
            StaticKeyword = CSTags.StaticKeyword,
            ReadonlyKeyword = CSTags.ReadonlyKeyword,
            ConstKeyword = CSTags.ConstKeyword,
            UsingDirective = CSTags.UsingDirective,
            AttributeList = CSTags.AttributeList,
        }
    }
}
