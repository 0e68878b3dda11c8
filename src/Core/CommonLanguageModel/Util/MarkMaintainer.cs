using System.Collections.Generic;

namespace Telerik.JustCode.CommonLanguageModel.Util
{
    /// <summary>
    /// Marks on the text of a file (the caret among them) that follow the changes made to it, so
    /// that after formatting the caret is where its text went.
    /// </summary>
    public class MarkMaintainer
    {
        private readonly Dictionary<object, CodeSpan> marks = new Dictionary<object, CodeSpan>();
        private CaretMark caret;

        public void SetMark(object mark, CodeSpan span)
        {
            var caretMark = mark as CaretMark;
            if (caretMark != null)
            {
                if (this.caret != null)
                {
                    this.marks.Remove(this.caret);
                }

                this.caret = caretMark;
            }

            this.marks[mark] = span;
        }

        public void MarkCaretLocation(Location location)
        {
            this.SetMark(new CaretMark(location), location.AsSpan());
        }

        /// <summary>
        /// Where the caret is now; Location.None when no caret was marked.
        /// </summary>
        public Location GetMovedCaretLocation()
        {
            return this.caret != null ? this.marks[this.caret].StartLocation : Location.None;
        }

        /// <summary>
        /// Text was inserted at the end of the span; a mark ending there keeps the text only when
        /// includeIfInsertedHere.
        /// </summary>
        public void Append(CodeSpan codeSpan, string text, bool includeIfInsertedHere)
        {
            int lines = text.GetInsertedLines();
            int columns = text.GetInsertedColumns();
            foreach (var mark in new List<object>(this.marks.Keys))
            {
                CodeSpan span = this.marks[mark];
                this.marks[mark] = span.IsEmpty
                    ? span.StartLocation.InsertText(codeSpan.EndLocation, lines, columns, includeIfInsertedHere).AsSpan()
                    : span.AppendCodeSpan(codeSpan, lines, columns, includeIfInsertedHere);
            }
        }

        /// <summary>
        /// The text of the span was replaced; marks inside it move out of it, behind the new text.
        /// </summary>
        public void ReplaceAndExclude(CodeSpan codeSpan, string text)
        {
            int lines = text.GetInsertedLines();
            int columns = text.GetInsertedColumns();
            foreach (var mark in new List<object>(this.marks.Keys))
            {
                CodeSpan span = this.marks[mark];
                this.marks[mark] = new CodeSpan(
                    Exclude(span.StartLocation, codeSpan, lines, columns),
                    Exclude(span.EndLocation, codeSpan, lines, columns));
            }
        }

        private static Location Exclude(Location location, CodeSpan replaced, int lines, int columns)
        {
            if (location <= replaced.StartLocation)
            {
                return location;
            }

            return location.RemoveCodeSpan(replaced).InsertText(replaced.StartLocation, lines, columns, true);
        }
    }
}
