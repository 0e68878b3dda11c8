namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// Measures of inserted text. A line break is "\r\n", "\n" or "\r".
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// The number of line breaks in the text.
        /// </summary>
        public static int GetInsertedLines(this string text)
        {
            int lines = 0;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '\n' || (text[i] == '\r' && (i + 1 == text.Length || text[i + 1] != '\n')))
                {
                    lines++;
                }
            }

            return lines;
        }

        /// <summary>
        /// The lines of the text, without their line breaks; a text of n line breaks has n + 1 lines.
        /// </summary>
        public static string[] SplitInLines(this string text)
        {
            return text.Split(new[] { "\r\n", "\n", "\r" }, System.StringSplitOptions.None);
        }

        /// <summary>
        /// The number of characters after the last line break (the whole length when there is none).
        /// </summary>
        public static int GetInsertedColumns(this string text)
        {
            return text.Length - (text.LastIndexOfAny(new[] { '\r', '\n' }) + 1);
        }
    }
}
