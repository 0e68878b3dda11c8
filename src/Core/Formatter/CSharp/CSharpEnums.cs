using Telerik.JustCode.LanguageFrontend.CSharp;

namespace Telerik.JustCode.Formatter.CSharp
{
    /// <summary>
    /// Enumerations of the C# language model.
    /// </summary>
    internal static class CSharpEnums
    {
        /// <summary>
        /// Syntax tags of the tokens of the C# code tree.
        /// </summary>
        internal enum NodeType
        {
            StringLiteralToken = CSTags.StringLiteral,
        }
    }
}
