using Telerik.JustCode.LanguageFrontend.JavaScript;

namespace Telerik.JustCode.Formatter.JavaScript
{
    /// <summary>
    /// Syntax tag of the JavaScript member access.
    /// </summary>
    internal static class EG
    {
        public const int MemberAccess = JSTags.MemberAccess;
    }
}
