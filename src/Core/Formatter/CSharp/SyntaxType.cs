namespace Telerik.JustCode.Formatter.CSharp
{
    /// <summary>
    /// Syntax tags of the C# code tree read by the delegate and do-while formatters.
    /// </summary>
    internal static class SyntaxType
    {
        public const int WhileKeyword = 57;

        public const int Statement = 219;

        public const int QualifiedName = 307;
    }
}
