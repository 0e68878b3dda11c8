using Telerik.JustCode.LanguageFrontend.CSharp;

namespace Telerik.JustCode.Formatter.CSharp
{
    /// <summary>
    /// Syntax tags of the C# code tree read by the delegate and do-while formatters. QualifiedName is the closing
    /// brace: the delegate formatter compares the next sister with it as the other member formatters compare it
    /// with the closing brace, so that no blank lines go before it.
    /// </summary>
    internal static class SyntaxType
    {
        public const int WhileKeyword = CSTags.WhileKeyword;

        public const int Statement = CSTags.Block;

        public const int QualifiedName = CSTags.CloseBrace;
    }
}
