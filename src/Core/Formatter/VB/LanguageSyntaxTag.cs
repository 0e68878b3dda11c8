using Telerik.JustCode.LanguageFrontend.VisualBasic;

namespace Telerik.JustCode.Formatter.VB
{
    /// <summary>
    /// Syntax tags of the VB code tree under the names the segment formatters use: the assignment operators,
    /// the assignment statement (an infix expression in it is indented as its right side) and the single-line
    /// If (and its Else), whose block is not indented.
    /// </summary>
    internal static class LanguageSyntaxTag
    {
        public const int Assign = VBTags.Assign;

        public const int AddAssign = VBTags.AddAssign;

        public const int SubtractAssign = VBTags.SubtractAssign;

        public const int MultiplyAssign = VBTags.MultiplyAssign;

        public const int DivideAssign = VBTags.DivideAssign;

        public const int IntegerDivideAssign = VBTags.IntegerDivideAssign;

        public const int ExponentiateAssign = VBTags.ExponentiateAssign;

        public const int ConcatAssign = VBTags.ConcatAssign;

        public const int LeftShiftAssign = VBTags.LeftShiftAssign;

        public const int RightShiftAssign = VBTags.RightShiftAssign;

        public const int OperatorValueCall = VBTags.AssignmentStatement;

        public const int SingleLineStatementBlock = VBTags.SingleLineStatementBlock;
    }
}
