namespace Telerik.JustCode.Formatter.CSharp
{
    /// <summary>
    /// Syntax tags of the C# code tree read by the if-else and infix expression formatters.
    /// </summary>
    internal static class CSNode
    {
        public const int If = 222;

        public const int AssignmentExpression = 265;

        public const int ConditionalExpression = 256;

        public const int CQMarkTok = 281;

        public const int UsingStatement = 278;
    }
}
