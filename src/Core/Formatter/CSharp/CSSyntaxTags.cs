namespace Telerik.JustCode.Formatter.CSharp
{
    /// <summary>
    /// Syntax tags of the C# code tree read by the for header and base list wrapping providers.
    /// </summary>
    internal static class CSSyntaxTags
    {
        public const int Colon = 31;

        public const int ForStatement_OpenParenthesis = 154;

        public const int ForStatement_CloseParenthesis = 155;

        public const int ForStatement_Semicolon = 156;

        public const int Comma = 157;

        public const int SimpleBaseType = 266;

        public const int ForStatement_Initializer = 272;

        public const int ForStatement_Condition = 274;

        public const int ForStatement_Incrementors = 274;
    }
}
