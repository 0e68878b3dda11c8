using Telerik.JustCode.LanguageFrontend.CSharp;

namespace Telerik.JustCode.Formatter.CSharp
{
    /// <summary>
    /// Syntax tags of the C# code tree read by the if-else and infix expression formatters.
    /// </summary>
    internal static class CSNode
    {
        public const int If = CSTags.IfStatement;

        public const int AssignmentExpression = CSTags.Assignment;

        public const int ConditionalExpression = CSTags.Binary;

        public const int CQMarkTok = CSTags.ConditionalPart;

        public const int UsingStatement = CSTags.UsingStatement;
    }
}
