using Telerik.JustCode.LanguageFrontend.VisualBasic;

namespace Telerik.JustCode.Formatter.VB
{
    /// <summary>
    /// Token tags of the VB code tree under the names the segment formatters use.
    /// </summary>
    internal static class SyntaxKinds
    {
        public const int OpenParenToken = VBTags.OpenParenthesis;

        public const int CloseParenToken = VBTags.CloseParenthesis;

        public const int CommaToken = VBTags.Comma;

        public const int DotToken = VBTags.Dot;
    }
}
