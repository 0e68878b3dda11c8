using Telerik.JustCode.LanguageFrontend.CSharp;

namespace Telerik.JustCode.Formatter.CSharp
{
    /// <summary>
    /// Syntax tags of the tokens of the C# code tree.
    /// </summary>
    internal enum RealSyntaxTags
    {
        COMMA = CSTags.Comma,
    }
}
