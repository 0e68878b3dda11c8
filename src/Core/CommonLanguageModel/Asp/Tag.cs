namespace Telerik.JustCode.CommonLanguageModel.Asp
{
    /// <summary>
    /// Syntax tags of the inline code of server pages, under the names that the Razor formatter reads.
    /// </summary>
    public static class Tag
    {
        /// <summary>
        /// The `@`, the opening text up to the brace and the closing brace of a code block.
        /// </summary>
        public const int AspInlineCode = RazorSyntaxTag.TEXT;
    }
}
