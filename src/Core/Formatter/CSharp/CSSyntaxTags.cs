using Telerik.JustCode.LanguageFrontend.CSharp;

namespace Telerik.JustCode.Formatter.CSharp
{
    /// <summary>
    /// Syntax tags of the C# code tree read by the for header and base list wrapping providers.
    /// </summary>
    internal static class CSSyntaxTags
    {
        public const int Colon = CSTags.Colon;

        public const int ForStatement_OpenParenthesis = CSTags.OpenParenthesis;

        public const int ForStatement_CloseParenthesis = CSTags.CloseParenthesis;

        public const int ForStatement_Semicolon = CSTags.Semicolon;

        public const int Comma = CSTags.Comma;

        public const int SimpleBaseType = CSTags.SimpleBaseType;

        public const int ForStatement_Initializer = CSTags.ForInitializer;

        public const int ForStatement_Condition = CSTags.ForCondition;

        public const int ForStatement_Incrementors = CSTags.ForCondition;
    }
}
