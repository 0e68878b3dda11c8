using Telerik.JustCode.LanguageFrontend.CSharp;

namespace Telerik.JustCode.Formatter.CSharp
{
    /// <summary>
    /// Constants of the C# language model.
    /// </summary>
    internal static class CSLMConstants
    {
        /// <summary>
        /// Syntax tags of the C# code tree (the tokens) and of the C# preprocessor tree (the regions).
        /// </summary>
        internal static class SyntaxTags
        {
            public const int Region = CSTags.Region;

            public const int RegionDirective = CSTags.RegionDirective;

            public const int EndRegionDirective = CSTags.EndRegionDirective;

            public const int AccessorSourceSymbol = CSTags.OpenBrace;

            public const int AccessorSourceSymbolClose = CSTags.CloseBrace;

            public const int OpenParenthesis = CSTags.OpenParenthesis;

            public const int CloseParenthesis = CSTags.CloseParenthesis;

            public const int Semicolon = CSTags.Semicolon;
        }
    }
}
