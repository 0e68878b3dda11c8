using Telerik.JustCode.LanguageFrontend.CSharp;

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
        public const int CloseBrace = CSTags.CloseBrace;

        public const int CloseParenthesis = CSTags.CloseParenthesis;

        public const int Colon = CSTags.Colon;

        public const int DotToken = CSTags.Dot;

        public const int FixedHeaderStatement = CSTags.FixedStatement;

        public const int ForEachKeyword = CSTags.ForEachKeyword;

        public const int ForKeyword = CSTags.ForKeyword;

        public const int IfHeaderStatement = CSTags.IfStatement;

        public const int IfKeyword = CSTags.IfKeyword;

        public const int LockHeaderStatement = CSTags.LockStatement;

        public const int LockKeyword = CSTags.LockKeyword;

        public const int OpenBrace = CSTags.OpenBrace;

        public const int OpenParenthesis = CSTags.OpenParenthesis;

        public const int PROPERTY_ACCESSOR = CSTags.Accessor;

        public const int ParenthesizedExpression = CSTags.Parenthesized;

        public const int SEARCH_CONDITION = CSTags.CloseBrace;

        public const int SemiColon = CSTags.Semicolon;

        public const int SwitchKeyword = CSTags.SwitchKeyword;

        public const int SwitchLabel = CSTags.CloseBrace;

        public const int UsingHeaderStatement = CSTags.UsingStatement;

        public const int WhileHeaderStatement = CSTags.WhileStatement;

        public const int WhileKeyword = CSTags.WhileKeyword;

        private readonly int value;

        private SyntaxTag(int value)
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
