using Telerik.JustCode.LanguageFrontend.CSharp;

namespace Telerik.JustCode.Formatter.CSharp
{
    /// <summary>
    /// Syntax tags of the C# code tree read by the spacing providers.
    /// </summary>
    internal enum CSharpGrammarTags
    {
        COLON = CSTags.Colon,
        CATCH = CSTags.CatchKeyword,
        OPEN_BRACE = CSTags.OpenBrace,
        CLOSE_BRACE = CSTags.CloseBrace,
        LEFT_PARENTHESIS = CSTags.OpenParenthesis,
        RIGHT_PARENTHESIS = CSTags.CloseParenthesis,
        SEMICOLON = CSTags.Semicolon,
        COMMA = CSTags.Comma,
        CLASS_DECL = CSTags.Class,
    }
}
