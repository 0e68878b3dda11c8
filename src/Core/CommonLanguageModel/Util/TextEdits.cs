using System.Collections.Generic;

namespace Telerik.JustCode.CommonLanguageModel.Util
{
    /// <summary>
    /// The changes a command makes to a text, each given in the positions of the text as the command
    /// found it. A change at a position where text was inserted before goes after that text, unless it
    /// is appended to what ends there: then it goes right after the end, before the text inserted
    /// there earlier. A change's end stays before the text inserted at it.
    /// </summary>
    internal class TextEdits
    {
        private readonly List<int[]> edits = new List<int[]>();

        public TextEdits(string text)
        {
            this.Text = text;
        }

        /// <summary>
        /// The text with the changes made so far.
        /// </summary>
        public string Text { get; private set; }

        /// <summary>
        /// Where a position of the text the command found is in the changed text.
        /// </summary>
        public int Map(int position, bool afterInsertions)
        {
            int moved = position;
            foreach (var edit in this.edits)
            {
                if (edit[1] < position || edit[1] == position && (edit[0] < edit[1] || afterInsertions))
                {
                    moved += edit[2] - (edit[1] - edit[0]);
                }
            }

            return moved;
        }

        /// <summary>
        /// Replaces the text between the positions (an insertion when they are equal); the span that it
        /// replaced in the text before this change.
        /// </summary>
        public CodeSpan Replace(int start, int end, string text, bool append)
        {
            int currentStart = this.Map(start, !append);
            int currentEnd = start == end ? currentStart : this.Map(end, false);
            var span = new CodeSpan(this.LocationAt(currentStart), this.LocationAt(currentEnd));
            this.Text = this.Text.Substring(0, currentStart) + text + this.Text.Substring(currentEnd);
            this.edits.Add(new[] { start, end, text.Length });
            return span;
        }

        private Location LocationAt(int offset)
        {
            int line = 1;
            int lineStart = 0;
            for (int i = this.Text.IndexOf('\n'); i >= 0 && i < offset; i = this.Text.IndexOf('\n', i + 1))
            {
                line++;
                lineStart = i + 1;
            }

            return new Location(line, offset - lineStart + 1);
        }
    }
}
