using Telerik.JustCode.LanguageFrontend.JavaScript;

namespace Telerik.JustCode.Formatter.JavaScript
{
    /// <summary>
    /// Syntax tag of the JavaScript assignment token.
    /// </summary>
    internal static class Tokens
    {
        public const int EQUAL = JSTags.Assign;
    }
}
