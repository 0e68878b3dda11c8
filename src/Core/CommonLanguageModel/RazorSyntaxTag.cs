namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// The syntax tags of the Razor tree: the document holds the markup and the code blocks (`@{ … }`,
    /// `@functions { … }`, `@section Name { … }`). A block holds the `@`, its opening text up to the brace,
    /// its body and the closing brace, in this order. The `@`, the opening text, the closing brace and markup
    /// are TEXT; the body of `@{` is a STATEMENT, the body of `@functions` a MEMBERDECLARATION, and the body
    /// of a section is markup again (TEXT and nested blocks).
    /// </summary>
    public static class RazorSyntaxTag
    {
        public const int TEXT = 1;

        public const int STATEMENT = 2;

        public const int MEMBERDECLARATION = 3;

        public const int BLOCK = 4;

        public const int DOCUMENT = 5;
    }
}
