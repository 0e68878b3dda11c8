/*
 * Gives the new-line, spacing and wrapping providers named tag numbers as int constants. It also
 * provides a one-field value type that converts implicitly to and from int, so a tag can be passed
 * wherever either form is expected.
 */
using Telerik.JustCode.LanguageFrontend.CSharp;

namespace Telerik.JustCode.Formatter.CSharp
{
    /// <summary>
    /// Syntax tags of the C# code tree under the names of the new-line, spacing and wrapping providers.
    /// The value converts to and from the tag number.
    /// </summary>
    internal struct CSharpSyntaxTag
    {
        public const int BreakStatement = CSTags.BreakStatement;

        public const int CaseLabel = CSTags.CaseLabel;

        public const int CloseBrace = CSTags.CloseBrace;

        /// <summary>
        /// Several names share one tag: CloseBrace and CloseBraceToken, CloseParen and
        /// CloseParenToken, and OpenParen and OpenParenToken. A switch over these constants can
        /// therefore use only one name of each pair as a case label.
        /// </summary>
        public const int CloseBraceToken = CSTags.CloseBrace;

        public const int CloseParen = CSTags.CloseParenthesis;

        public const int CloseParenToken = CSTags.CloseParenthesis;

        public const int CommaToken = CSTags.Comma;

        public const int DefaultLabel = CSTags.DefaultLabel;

        public const int GreaterThanToken = CSTags.GreaterThan;

        public const int LessThanToken = CSTags.LessThan;

        public const int OpenBraceToken = CSTags.OpenBrace;

        public const int OpenParen = CSTags.OpenParenthesis;

        public const int OpenParenToken = CSTags.OpenParenthesis;

        public const int ReturnStatement = CSTags.ReturnStatement;

        /// <summary>
        /// SwitchBlock is the general Block tag, so it matches any block, not only the body of a
        /// switch.
        /// </summary>
        public const int SwitchBlock = CSTags.Block;

        public const int SwitchStatement = CSTags.SwitchStatement;

        public const int TAG_ARGUMENTS = CSTags.ArgumentList;

        public const int TAG_INFIXEXPR = CSTags.Binary;

        /// <summary>
        /// TAG_INITIALCOLON is the plain Colon tag, the same value that the other tag classes use
        /// for a colon.
        /// </summary>
        public const int TAG_INITIALCOLON = CSTags.Colon;

        /// <summary>
        /// The only state, so default(CSharpSyntaxTag) holds 0.
        /// </summary>
        private readonly int value;

        private CSharpSyntaxTag(int value)
        {
            this.value = value;
        }

        /// <summary>
        /// Together with the conversion below, a value round-trips unchanged; for example
        /// CloseBrace converted to CSharpSyntaxTag and back gives CSTags.CloseBrace again.
        /// </summary>
        public static implicit operator CSharpSyntaxTag(int value)
        {
            return new CSharpSyntaxTag(value);
        }

        public static implicit operator int(CSharpSyntaxTag tag)
        {
            return tag.value;
        }
    }
}
