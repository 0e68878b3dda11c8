/*
 * Gives the binary operators, the comparison tokens, the parentheses and the if, else, do and
 * while keywords of the JavaScript tree their own constants. Each is equal to the matching JSTags
 * value, so formatters can test a token's tag by these names.
 */
using Telerik.JustCode.LanguageFrontend.JavaScript;

namespace Telerik.JustCode.Formatter.JavaScript
{
    /// <summary>
    /// Syntax tags of the JavaScript code tree under the names of the spacing providers and the statement formatters.
    /// </summary>
    internal static class JavaScriptTags
    {
        public const int AdditionPunct = JSTags.Plus;
        public const int BitwiseAndPunct = JSTags.Ampersand;
        public const int BitwiseOrPunct = JSTags.Bar;
        public const int BitwiseXorPunct = JSTags.Caret;
        public const int CloseParenthesis = JSTags.CloseParenthesis;
        public const int CommaPunct = JSTags.Comma;
        public const int DivisionPunct = JSTags.Slash;
        public const int DoKeyword = JSTags.DoKeyword;
        public const int ElseKeyword = JSTags.ElseKeyword;
        /// <summary>
        /// EqualPunct is the single = of an assignment, while EqualsPunct is the == comparison; the
        /// === and !== forms have their own Strict constants.
        /// </summary>
        public const int EqualPunct = JSTags.Assign;
        public const int EqualsPunct = JSTags.Equal;
        public const int GreaterThanOrEqualsPunct = JSTags.GreaterThanEqual;
        public const int GreaterThanPunct = JSTags.GreaterThan;
        public const int IfKeyword = JSTags.IfKeyword;
        public const int LessThanOrEqualsPunct = JSTags.LessThanEqual;
        public const int LessThanPunct = JSTags.LessThan;
        public const int ModulusPunct = JSTags.Percent;
        /// <summary>
        /// MultiplicationAssignPunct is the only compound assignment listed; += and the others have
        /// no name here.
        /// </summary>
        public const int MultiplicationAssignPunct = JSTags.MultiplyAssign;
        public const int MultiplicationPunct = JSTags.Asterisk;
        public const int NotEqualsPunct = JSTags.NotEqual;
        public const int NotStrictEqualsPunct = JSTags.StrictNotEqual;
        public const int OpenParenthesis = JSTags.OpenParenthesis;
        public const int StrictEqualsPunct = JSTags.StrictEqual;
        public const int SubtractionPunct = JSTags.Minus;
        public const int WhileKeyword = JSTags.WhileKeyword;
        /// <summary>
        /// StringLiteral is the one constant here that names a literal rather than a punctuation
        /// mark or keyword.
        /// </summary>
        public const int StringLiteral = JSTags.StringLiteral;
    }
}
