using System;
using System.Collections.Generic;
using System.Text;

namespace Telerik.JustCode.CommonLanguageModel.Util
{
    /// <summary>
    /// The lines of a file while it is being changed, with every change recorded so that a position
    /// of the original text can be followed to where it is now (GetMoved*). Lines[0] is an empty
    /// dummy; lines and columns are 1-based, end columns exclusive. Text joins the lines with CRLF.
    /// </summary>
    public class FileMaintainer
    {
        struct Change
        {
            public CodeSpan Span;
            public int InsertedLines;
            public int InsertedColumns;
            public bool IsReplace;
            public bool IncludeIfInsertedHere;
        }

        private readonly List<string> lines;
        private readonly List<Change> changes = new List<Change>();
        private readonly CodeSpan initialFullCodeSpan;

        public FileMaintainer(List<string> lines)
        {
            this.lines = lines;
            if (this.lines.Count == 0)
            {
                this.lines.Add(string.Empty);
            }

            int lastLine = Math.Max(1, this.lines.Count - 1);
            this.initialFullCodeSpan = new CodeSpan(1, 1, lastLine, this.GetLineContent(lastLine).Length + 1);
        }

        public List<string> Lines
        {
            get { return this.lines; }
        }

        /// <summary>
        /// The span of the whole text before any change.
        /// </summary>
        public CodeSpan InitialFullCodeSpan
        {
            get { return this.initialFullCodeSpan; }
        }

        public string Text
        {
            get { return string.Join("\r\n", this.lines.GetRange(1, this.lines.Count - 1)); }
        }

        /// <summary>
        /// The number of lines of the text (the dummy line 0 not counted).
        /// </summary>
        public int GetLineCount()
        {
            return this.lines.Count - 1;
        }

        /// <summary>
        /// The text of the line; empty for line 0 and for lines past the end.
        /// </summary>
        public string GetLineContent(int line)
        {
            if (line <= 0 || line >= this.lines.Count)
            {
                return string.Empty;
            }

            return this.lines[line];
        }

        /// <summary>
        /// The current text of the span; columns past the end of a line stand for its end.
        /// </summary>
        public string GetContentAt(CodeSpan codeSpan)
        {
            if (codeSpan.StartLine == codeSpan.EndLine)
            {
                string line = this.GetLineContent(codeSpan.StartLine);
                int start = this.ClampColumn(line, codeSpan.StartColumn);
                int end = this.ClampColumn(line, codeSpan.EndColumn);
                return end > start ? line.Substring(start, end - start) : string.Empty;
            }

            if (codeSpan.StartLine > codeSpan.EndLine)
            {
                return string.Empty;
            }

            var text = new StringBuilder();
            string first = this.GetLineContent(codeSpan.StartLine);
            text.Append(first.Substring(this.ClampColumn(first, codeSpan.StartColumn)));
            for (int line = codeSpan.StartLine + 1; line < codeSpan.EndLine; line++)
            {
                text.Append("\r\n").Append(this.GetLineContent(line));
            }

            string last = this.GetLineContent(codeSpan.EndLine);
            text.Append("\r\n").Append(last.Substring(0, this.ClampColumn(last, codeSpan.EndColumn)));
            return text.ToString();
        }

        /// <summary>
        /// Inserts the text at the end of the span. A span whose end is where the text goes keeps
        /// the text only when includeIfInsertedHere.
        /// </summary>
        public void Append(CodeSpan codeSpan, string text, bool includeIfInsertedHere)
        {
            this.Edit(codeSpan.EndLocation, codeSpan.EndLocation, text);
            this.changes.Add(new Change
            {
                Span = codeSpan,
                InsertedLines = text.GetInsertedLines(),
                InsertedColumns = text.GetInsertedColumns(),
                IncludeIfInsertedHere = includeIfInsertedHere,
            });
        }

        /// <summary>
        /// Replaces the text of the span. What began at the span's end now begins after the new text.
        /// </summary>
        public void ReplaceWithAppend(CodeSpan codeSpan, string text)
        {
            this.Edit(codeSpan.StartLocation, codeSpan.EndLocation, text);
            this.changes.Add(new Change
            {
                Span = codeSpan,
                InsertedLines = text.GetInsertedLines(),
                InsertedColumns = text.GetInsertedColumns(),
                IsReplace = true,
            });
        }

        /// <summary>
        /// Where a position of the original text at which something starts is now.
        /// </summary>
        public Location GetMovedStartLocation(Location startLocation)
        {
            return this.Move(startLocation, true);
        }

        /// <summary>
        /// Where a position of the original text at which something ends is now.
        /// </summary>
        public Location GetMovedEndLocation(Location endLocation)
        {
            return this.Move(endLocation, false);
        }

        public CodeSpan GetMovedCodeSpan(CodeSpan codeSpan)
        {
            Location start = this.GetMovedStartLocation(codeSpan.StartLocation);
            if (codeSpan.IsEmpty)
            {
                return new CodeSpan(start, start);
            }

            return new CodeSpan(start, this.GetMovedEndLocation(codeSpan.EndLocation));
        }

        private Location Move(Location location, bool isStart)
        {
            if (!location.Exists)
            {
                return location;
            }

            foreach (var change in this.changes)
            {
                if (change.IsReplace)
                {
                    CodeSpan span = change.Span;
                    if (location <= span.StartLocation && (location < span.StartLocation || !isStart))
                    {
                        continue;
                    }

                    bool after = location >= span.EndLocation || !isStart;
                    location = location.RemoveCodeSpan(span).InsertText(span.StartLocation, change.InsertedLines, change.InsertedColumns, after);
                }
                else
                {
                    location = location.InsertText(change.Span.EndLocation, change.InsertedLines, change.InsertedColumns, isStart || change.IncludeIfInsertedHere);
                }
            }

            return location;
        }

        private void Edit(Location start, Location end, string text)
        {
            while (this.lines.Count <= Math.Max(start.Line, end.Line))
            {
                this.lines.Add(string.Empty);
            }

            string first = this.lines[start.Line];
            string last = this.lines[end.Line];
            string prefix = first.Substring(0, this.ClampColumn(first, start.Column));
            string suffix = last.Substring(this.ClampColumn(last, end.Column));

            string[] inserted = (text ?? string.Empty).SplitInLines();
            var replacement = new List<string>(inserted);
            replacement[0] = prefix + replacement[0];
            replacement[replacement.Count - 1] = replacement[replacement.Count - 1] + suffix;

            this.lines.RemoveRange(start.Line, end.Line - start.Line + 1);
            this.lines.InsertRange(start.Line, replacement);
        }

        private int ClampColumn(string line, int column)
        {
            return Math.Max(0, Math.Min(line.Length, column - 1));
        }
    }
}
