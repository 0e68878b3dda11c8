using Telerik.JustCode.LanguageFrontend.JavaScript;

namespace Telerik.JustCode.Formatter.JavaScript
{
    /// <summary>
    /// Syntax tag of the dot of the JavaScript member access.
    /// </summary>
    internal static class MmbExpr
    {
        public const int DOT = JSTags.Dot;
    }
}
