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
            public const int Region = 2;

            public const int RegionDirective = 3;

            public const int EndRegionDirective = 4;

            public const int AccessorSourceSymbol = 150;

            public const int AccessorSourceSymbolClose = 151;

            public const int OpenParenthesis = 154;

            public const int CloseParenthesis = 155;

            public const int Semicolon = 156;
        }
    }
}
