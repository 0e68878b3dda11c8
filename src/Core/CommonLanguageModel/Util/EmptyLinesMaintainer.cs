using System.Collections.Generic;

namespace Telerik.JustCode.CommonLanguageModel.Util
{
    /// <summary>
    /// Knows which lines of a FileMaintainer's current text hold only whitespace, kept up to date as
    /// the text changes (call it after the FileMaintainer changed).
    /// </summary>
    public class EmptyLinesMaintainer
    {
        private readonly FileMaintainer fileMaintainer;
        private readonly List<bool> empty = new List<bool>();

        public EmptyLinesMaintainer(FileMaintainer fileMaintainer)
        {
            this.fileMaintainer = fileMaintainer;
            for (int line = 0; line < fileMaintainer.Lines.Count; line++)
            {
                this.empty.Add(this.IsWhitespace(line));
            }
        }

        /// <summary>
        /// True when the line holds only whitespace; lines past the end are not empty.
        /// </summary>
        public bool IsEmptyLine(int line)
        {
            return line > 0 && line < this.empty.Count && this.empty[line];
        }

        public void Insert(Location location, string text)
        {
            this.Update(location.Line, location.Line, text);
        }

        public void Replace(CodeSpan codeSpan, string text)
        {
            this.Update(codeSpan.StartLine, codeSpan.EndLine, text);
        }

        private void Update(int startLine, int endLine, string text)
        {
            if (startLine < 0 || endLine < startLine || startLine > this.empty.Count)
            {
                this.Resynchronize(this.empty.Count);
                return;
            }

            int removed = System.Math.Min(endLine, this.empty.Count - 1) - startLine + 1;
            this.empty.RemoveRange(startLine, System.Math.Max(0, removed));

            int newEndLine = startLine + text.GetInsertedLines();
            for (int line = startLine; line <= newEndLine; line++)
            {
                this.empty.Insert(line, this.IsWhitespace(line));
            }

            this.Resynchronize(newEndLine + 1);
        }

        /// <summary>
        /// Takes the lines from the given one on afresh when the count disagrees with the FileMaintainer
        /// (it adds lines when text goes past the end).
        /// </summary>
        private void Resynchronize(int fromLine)
        {
            if (this.empty.Count == this.fileMaintainer.Lines.Count)
            {
                return;
            }

            int from = System.Math.Min(fromLine, this.fileMaintainer.Lines.Count);
            if (from < this.empty.Count)
            {
                this.empty.RemoveRange(from, this.empty.Count - from);
            }

            while (this.empty.Count < this.fileMaintainer.Lines.Count)
            {
                this.empty.Add(this.IsWhitespace(this.empty.Count));
            }
        }

        private bool IsWhitespace(int line)
        {
            return this.fileMaintainer.GetLineContent(line).Trim().Length == 0;
        }
    }
}
