using Telerik.JustCode.LanguageFrontend.Css;

namespace Telerik.JustCode.Formatter.Css
{
    /// <summary>
    /// Construct tags of the LESS code tree.
    /// </summary>
    internal static class LessSyntaxTag
    {
        public const int InfixExpression = CssTags.InfixExpression;
    }
}
