namespace Telerik.JustCode.Formatter.CSharp
{
    /// <summary>
    /// Names of the parts of the C# code tree.
    /// </summary>
    internal static class Names
    {
        /// <summary>
        /// The child positions of the parts of the for and foreach statements.
        /// </summary>
        internal static class ExpressionIndexes
        {
            public const int CONDITIONAL_EXPRESSION = 3;

            public const int ITERATORS = 4;

            public const int TYPE = 3;

            public const int SELECTOR_EXPRESSION = 4;

            public const int EXPRESSION = 7;

            public const int STATEMENT = 9;
        }
    }
}
