using Telerik.JustCode.LanguageFrontend.Css;

namespace Telerik.JustCode.Formatter.Css
{
    /// <summary>
    /// Token and construct tags that only the LESS code tree holds.
    /// </summary>
    internal static class LessSpecificSyntaxTags
    {
        public const int TG_LESS_MODULUS = CssTags.Modulus;
        public const int TG_LT_EQ = CssTags.LessThanEqual;
        public const int TG_GT_EQ = CssTags.GreaterThanEqual;
        public const int TG_LESS_NOT_EQ = CssTags.NotEqual;
        public const int TG_DOUBLE_EQ = CssTags.Equal;
        public const int TG_LESS_GUARD_CONDITION = CssTags.GuardCondition;
        public const int TG_LESS_GUARD_CONDITION_AND = CssTags.GuardConditionAnd;
        public const int TG_LESS_GUARD_CONDITION_NOT = CssTags.GuardConditionNot;

        /// <summary>A parenthesized operation.</summary>
        public const int TG_LESS_CALC_BLOCK = CssTags.Operation;

        /// <summary>A function call, whose arguments may be operations.</summary>
        public const int TG_LESS_FN_CALC_BLOCK = CssTags.FunctionExpression;

        /// <summary>The parentheses of a function call.</summary>
        public const int TG_LT_LPAREN = CssTags.FunctionLeftParen;
        public const int TG_LT_RPAREN = CssTags.FunctionRightParen;
    }
}
