namespace Telerik.JustCode.Formatter.CSharp
{
    /// <summary>
    /// Syntax tags of the C# code tree under the names of the new-line, spacing and wrapping providers.
    /// The value converts to and from the tag number.
    /// </summary>
    internal struct CSharpSyntaxTag
    {
        public const int BreakStatement = 224;

        public const int CaseLabel = 229;

        public const int CloseBrace = 151;

        public const int CloseBraceToken = 151;

        public const int CloseParen = 155;

        public const int CloseParenToken = 155;

        public const int CommaToken = 157;

        public const int DefaultLabel = 230;

        public const int GreaterThanToken = 48;

        public const int LessThanToken = 44;

        public const int OpenBraceToken = 150;

        public const int OpenParen = 154;

        public const int OpenParenToken = 154;

        public const int ReturnStatement = 227;

        public const int SwitchBlock = 219;

        public const int SwitchStatement = 233;

        public const int TAG_ARGUMENTS = 268;

        public const int TAG_INFIXEXPR = 256;

        public const int TAG_INITIALCOLON = 31;

        readonly int value;

        CSharpSyntaxTag(int value)
        {
            this.value = value;
        }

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
