using System;

namespace Telerik.JustCode.CommonLanguageModel.Core
{
    /// <summary>
    /// The tokens that a scanner read, in the order of the text: each token's kind and its span (1-based lines
    /// and columns, the end exclusive), kept in parallel arrays that grow as tokens are appended.
    /// </summary>
    public class TokenList
    {
        public int count;
        public int[] tokens = new int[64];
        public int[] startlines = new int[64];
        public int[] startcolumns = new int[64];
        public int[] endlines = new int[64];
        public int[] endcolumns = new int[64];

        public void Clear()
        {
            this.count = 0;
        }

        /// <summary>
        /// Appends a token; the end offset is the scanner's position after the token, which the list does not keep.
        /// </summary>
        public void AppendToken(int token, int startLine, int startColumn, int endLine, int endColumn, int endOffset)
        {
            if (this.count == this.tokens.Length)
            {
                int size = this.count * 2;
                Array.Resize(ref this.tokens, size);
                Array.Resize(ref this.startlines, size);
                Array.Resize(ref this.startcolumns, size);
                Array.Resize(ref this.endlines, size);
                Array.Resize(ref this.endcolumns, size);
            }

            this.tokens[this.count] = token;
            this.startlines[this.count] = startLine;
            this.startcolumns[this.count] = startColumn;
            this.endlines[this.count] = endLine;
            this.endcolumns[this.count] = endColumn;
            this.count++;
        }
    }
}
