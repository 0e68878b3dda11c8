using Telerik.JustCode.LanguageFrontend.CSharp;

namespace Telerik.JustCode.Formatter.CSharp
{
    /// <summary>
    /// Syntax tags of the C# code tree read by the initializer wrapping provider.
    /// </summary>
    internal enum CSharpSynthTags
    {
        OPEN_BRACE = CSTags.OpenBrace,
        CLOSE_BRACE = CSTags.CloseBrace,
        COMMA = CSTags.Comma,
        FIELD_INITIALIZER = CSTags.Assignment,
    }
}
