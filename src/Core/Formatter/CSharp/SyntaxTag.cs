namespace Telerik.JustCode.Formatter.CSharp
{
    /// <summary>
    /// Syntax tags of the C# code tree under the names of the spacing providers. SwitchLabel and SEARCH_CONDITION
    /// are the closing brace: the break and property formatters compare the next sister with them where the
    /// constructor and field formatters compare it with the closing brace, so that no blank lines go before it.
    /// The value converts to and from the tag number.
    /// </summary>
    internal struct SyntaxTag
    {
        public const int CloseBrace = 151;

        public const int CloseParenthesis = 155;

        public const int Colon = 31;

        public const int DotToken = 158;

        public const int FORMAL_PARAMETER = 263;

        public const int FixedHeaderStatement = 226;

        public const int ForEachKeyword = 65;

        public const int ForKeyword = 56;

        public const int IfHeaderStatement = 222;

        public const int IfKeyword = 71;

        public const int LockHeaderStatement = 223;

        public const int LockKeyword = 64;

        public const int OpenBrace = 150;

        public const int OpenParenthesis = 154;

        public const int PROPERTY_ACCESSOR = 291;

        public const int ParenthesizedExpression = 252;

        public const int SEARCH_CONDITION = 151;

        public const int SemiColon = 156;

        public const int SwitchKeyword = 59;

        public const int SwitchLabel = 151;

        public const int UsingHeaderStatement = 278;

        public const int WhileHeaderStatement = 221;

        public const int WhileKeyword = 57;

        readonly int value;

        SyntaxTag(int value)
        {
            this.value = value;
        }

        public static implicit operator SyntaxTag(int value)
        {
            return new SyntaxTag(value);
        }

        public static implicit operator int(SyntaxTag tag)
        {
            return tag.value;
        }
    }
}
