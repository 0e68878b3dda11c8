using Telerik.JustCode.LanguageFrontend.JavaScript;

namespace Telerik.JustCode.Formatter.JavaScript
{
    /// <summary>
    /// Syntax tags of the tokens of the JavaScript for-in statement: its parentheses and its in (or of) keyword.
    /// </summary>
    internal static class Tag
    {
        public const int PART_OF = JSTags.InKeyword;
        public const int RCBRACET = JSTags.CloseParenthesis;
        public const int ROBRACET = JSTags.OpenParenthesis;
    }
}
