namespace Telerik.JustCode.Formatter.CSharp
{
    /// <summary>
    /// Syntax tags of the C# code tree read by the spacing providers.
    /// </summary>
    internal enum CSharpGrammarTags
    {
        COLON = 31,
        CATCH = 66,
        OPEN_BRACE = 150,
        CLOSE_BRACE = 151,
        LEFT_PARENTHESIS = 154,
        RIGHT_PARENTHESIS = 155,
        SEMICOLON = 156,
        COMMA = 157,
        CLASS_DECL = 205,
    }
}
