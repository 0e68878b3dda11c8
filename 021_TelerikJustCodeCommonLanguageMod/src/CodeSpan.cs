/*
 * Describes a region of source text by start and end line and column, as a value type serialized
 * through its four private fields. Besides comparisons and containment tests, it works out where a
 * span lands after text is removed, replaced, appended or prepended. The per-position arithmetic
 * is left to Location's RemoveCodeSpan and InsertText and to the string extensions that count
 * inserted lines and columns. Spans are not normalized: constructors keep inverted input as given,
 * and only Intersects flips inverted spans before testing. Parse and ToString share one
 * comma-separated form of four numbers.
 */
using System;
using System.Runtime.Serialization;

namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// Represents a span within the code view.
    /// </summary>
    [DataContract]
    public struct CodeSpan : IEquatable<CodeSpan>
    {
        /// <summary>
        /// Gets a FULL code span, spanning from 1,1 to 1000000,1
        /// </summary>
        public static readonly CodeSpan Full = new CodeSpan(1, 1, 1000000, 1);

        /// <summary>
        /// Gets an empty codespan.
        /// </summary>
        public static readonly CodeSpan None = new CodeSpan();

        /// <summary>
        /// These four fields are the whole serialized state. The Location-based properties are
        /// built from them on each read.
        /// </summary>
        [DataMember]
        private int endColumn;

        [DataMember]
        private int endLine;

        [DataMember]
        private int startColumn;

        [DataMember]
        private int startLine;

        /// <summary>
        /// Gets the lines count.
        /// </summary>
        /// <value>[(endLine-startLine) + 1]</value>
        public int LinesCount { get { return this.EndLine - this.StartLine + 1; } }

        /// <summary>
        /// Converts a string representation to the CodeSpan object. 
        /// Expects string of the format "{0}, {1}, {2}, {3}".
        /// See: <see cref="ToString"/> for the string representation of the object.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static CodeSpan Parse(string s)
        {
            // Splits on commas and spaces and drops empty entries, so "1, 2, 3, 4", "1,2,3,4" and
            // "1 2 3 4" all yield four parts. Any other count raises FormatException, int.Parse
            // throws on a part that is not an Int32, and a null string throws at Trim.
            var args = s.Trim().Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (args.Length != 4)
                throw new System.FormatException();

            int startLine = int.Parse(args[0]);
            int startColumn = int.Parse(args[1]);
            int endLine = int.Parse(args[2]);
            int endColumn = int.Parse(args[3]);

            return new CodeSpan(startLine, startColumn, endLine, endColumn);
        }

        /// <summary>
        /// Constructs a CodeSpan object with given parameters.
        /// NOTICE: The span will NOT be inverted if this is indicated by the pass parameters.
        /// </summary>
        public CodeSpan(int startLine, int startColumn, int endLine, int endColumn)
        {
            this.startLine = startLine;
            this.startColumn = startColumn;
            this.endLine = endLine;
            this.endColumn = endColumn;
        }

        /// <summary>
        /// Constructs a codespan from two Location objects.
        /// </summary>
        public CodeSpan(Location start, Location end)
        {
            this.startLine = start.Line;
            this.startColumn = start.Column;
            this.endLine = end.Line;
            this.endColumn = end.Column;
        }

        /// <summary>
        /// Gets or sets the end column.
        /// </summary>
        public int EndColumn { get { return endColumn; } set { endColumn = value; } }

        /// <summary>
        /// Gets or sets the end line.
        /// </summary>
        public int EndLine { get { return endLine; } set { endLine = value; } }

        /// <summary>
        /// Gets or sets the end location.
        /// </summary>
        public Location EndLocation
        {
            // Built from the end fields on each read. The setter copies the line and column back
            // into both fields.
            get { return new Location(endLine, endColumn); }
            set
            {
                endLine = value.Line;
                endColumn = value.Column;
            }
        }

        /// <summary>
        /// Gets or sets the start column.
        /// </summary>
        public int StartColumn { get { return startColumn; } set { startColumn = value; } }

        /// <summary>
        /// Gets or sets the start line.
        /// </summary>
        public int StartLine { get { return startLine; } set { startLine = value; } }

        /// <summary>
        /// Gets or sets the start location.
        /// </summary>
        public Location StartLocation
        {
            get { return new Location(startLine, startColumn); }
            set
            {
                startLine = value.Line;
                startColumn = value.Column;
            }
        }

        /// <summary>
        /// Gets whether this is an empty span - with equal start location and end location.
        /// </summary>
        public bool IsEmpty
        {
            get { return this.StartLocation == this.EndLocation; }
        }

        /// <summary>
        /// Is the start location after the end location.
        /// </summary>
        public bool IsInverted
        {
            get
            {
                // Lines decide first, and columns only matter on the same line. 5,1,3,9 is
                // inverted and so is 3,9,3,2, while 3,2,3,9 is not.
                return StartLine > EndLine
                    || (StartLine == EndLine
                    && StartColumn > EndColumn);
            }
        }

        /// <summary>
        /// Gets whether this code span is multiline.
        /// </summary>
        public bool IsMultiLine
        {
            get { return (this.StartLine != this.EndLine); }
        }

        /// <summary>
        /// Gets whether this span exists and is valid. (i.e. from 1,1 to x,x)
        /// </summary>
        public bool Exists
        {
            // Requires (1,1) <= start and start <= end under Location's comparison operators. A
            // start before the first position fails, and so does an end that lies before the
            // start.
            get { return new Location(1, 1) <= this.StartLocation && this.StartLocation <= this.EndLocation; }
        }

        /// <summary>
        /// Equality operator.
        /// </summary>
        public static bool operator ==(CodeSpan self, CodeSpan other)
        {
            // Compares the four fields directly. != below is written as its exact negation and
            // Equals uses the same test, so all three agree.
            return self.startColumn == other.startColumn
                && self.startLine == other.startLine
                && self.endColumn == other.endColumn
                && self.endLine == other.endLine;
        }

        /// <summary>
        /// Inequality operator.
        /// </summary>
        public static bool operator !=(CodeSpan self, CodeSpan other)
        {
            return self.startColumn != other.startColumn
                || self.startLine != other.startLine
                || self.endColumn != other.endColumn
                || self.endLine != other.endLine;
        }

        /// <summary>
        /// Compares two CodeSpan objects.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is CodeSpan))
                return false;

            return this.Equals((CodeSpan)obj);
        }

        /// <summary>
        /// Compares two CodeSpan objects.
        /// </summary>
        public bool Equals(CodeSpan other)
        {
            return this.startColumn == other.startColumn
                && this.startLine == other.startLine
                && this.endColumn == other.endColumn
                && this.endLine == other.endLine;
        }

        /// <summary>
        /// Gets the hash code of this span.
        /// </summary>
        public override int GetHashCode()
        {
            // Shift binds tighter than ^, so this is startColumn ^ (endColumn << 7) ^ (startLine
            // << 14) ^ (endLine << 23), and bits shifted past bit 31 are dropped. Only the
            // compared fields are used, so equal spans hash alike.
            return (this.startColumn ^ this.endColumn << 7 ^ this.startLine << 14 ^ this.endLine << 23);
        }

        /// <summary>
        /// Gets the string representation of this span in the format: 
        /// "startLine, startColumn, endLine, endColumn"
        /// Also see: <see cref="Parse"/>
        /// </summary>
        public override string ToString()
        {
            // Output such as "3, 5, 7, 1" is read back by Parse into the same span.
            return string.Format("{0}, {1}, {2}, {3}", this.startLine, this.startColumn, this.endLine, this.endColumn);
        }

        /// <summary>
        /// Returns a new span with inverted values.
        /// </summary>
        /// <returns></returns>
        public CodeSpan Invert()
        {
            // Swaps start and end, so inverting twice gives back the original span.
            return new CodeSpan(this.endLine, this.endColumn, this.startLine, this.startColumn);
        }

        /// <summary>
        /// Determines whether this span contains the code span given.
        /// </summary>
        /// <param name="codeSpan"></param>
        public bool Contains(CodeSpan codeSpan)
        {
            // Tests only the two ends of the given span. The positions between them then also lie
            // between this span's ends.
            return Contains(codeSpan.StartLocation) && Contains(codeSpan.EndLocation);
        }

        /// <summary>
        /// Determines whether this span contains the location given.
        /// </summary>
        public bool Contains(Location location)
        {
            // On a single line the column range is inclusive at both ends. Span 4,3,4,8 contains
            // 4,3 and 4,8 but not 4,9 or 5,5.
            if (this.StartLine == this.EndLine)
            {
                return location.Line == this.startLine
                    && this.startColumn <= location.Column
                    && this.endColumn >= location.Column;
            }
            else
            {
                // For a multi-line span, lines strictly between start and end match at any column.
                // The start line needs column >= startColumn and the end line needs column <=
                // endColumn. For 2,10,5,3, location 3,1 is inside, while 2,9 and 5,4 are not.
                if (location.Line < this.startLine)
                {
                    return false;
                }

                if (location.Line > this.endLine)
                {
                    return false;
                }

                if (location.Line == this.startLine)
                {
                    return location.Column >= this.startColumn;
                }

                if (location.Line == this.endLine)
                {
                    return location.Column <= this.endColumn;
                }
            }

            // Reached only by locations on an inner line of a multi-line span.
            return true;
        }

        #region Find Intersection/Union
        /// <summary>
        /// Returns the union of the two given spans.
        /// </summary>
        public static CodeSpan Union(CodeSpan span1, CodeSpan span2)
        {
            // None acts as the identity, so a union can be built up starting from None. Otherwise
            // the result runs from Location.Min of the starts to Location.Max of the ends, so
            // 2,5,2,9 and 4,1,4,3 give 2,5,4,3.
            if (span1 == CodeSpan.None)
                return span2;

            if (span2 == CodeSpan.None)
                return span1;

            var start = Location.Min(span1.StartLocation, span2.StartLocation);
            var end = Location.Max(span1.EndLocation, span2.EndLocation);
            return new CodeSpan(start, end);
        }
        #endregion

        #region Add/Remove span
        /// <summary>
        /// Returns a new instance that represents this span moved by the specified amount of lines and columns.
        /// </summary>
        public CodeSpan ReplaceCodeSpan(CodeSpan replacedSpan, string text)
        {
            // The string is reduced to a line count and a column count by the GetInsertedLines and
            // GetInsertedColumns extensions. The other string overloads below do the same.
            return this.ReplaceCodeSpan(replacedSpan, text.GetInsertedLines(), text.GetInsertedColumns());
        }

        /// <summary>
        /// Returns a new instance that represents this span moved by the specified amount of lines and columns.
        /// </summary>
        public CodeSpan ReplaceCodeSpan(CodeSpan replacedSpan, int insertedLines, int insertedColumns)
        {
            // Works in two passes. Both ends are first pulled back as if the replaced span were
            // deleted, then shifted by the inserted text at the replaced span's start. The start
            // passes false and the end passes true as InsertText's last argument, so the two ends
            // can treat text inserted exactly at their position differently.
            CodeSpan result = new CodeSpan(this.StartLocation.
                RemoveCodeSpan(replacedSpan), this.EndLocation.RemoveCodeSpan(replacedSpan));
            result = new CodeSpan(result.StartLocation.
                InsertText(replacedSpan.StartLocation, insertedLines, insertedColumns, false),
                result.EndLocation.InsertText(replacedSpan.StartLocation, insertedLines, insertedColumns, true));
            return result;
        }

        public CodeSpan AppendCodeSpan(CodeSpan appendedSpan, string text, bool includeIfInsertedHere)
        {
            return this.AppendCodeSpan(appendedSpan, text.GetInsertedLines(), text.GetInsertedColumns(), includeIfInsertedHere);
        }

        public CodeSpan AppendCodeSpan(CodeSpan appendedSpan, int insertedLines, int insertedColumns, bool includeIfInsertedHere)
        {
            // Text goes in at the end of appendedSpan. The start always passes true as
            // InsertText's last argument, while the end passes includeIfInsertedHere, so the
            // caller decides only how the end handles text at that exact position.
            CodeSpan result = new CodeSpan(this.StartLocation.InsertText(appendedSpan.EndLocation, insertedLines, insertedColumns, true),
                this.EndLocation.InsertText(appendedSpan.EndLocation, insertedLines, insertedColumns, includeIfInsertedHere));

            return result;
        }

        public CodeSpan PrependCodeSpan(CodeSpan prependedSpan, string text, bool includeIfInsertedHere)
        {
            return this.PrependCodeSpan(prependedSpan, text.GetInsertedLines(), text.GetInsertedColumns(), includeIfInsertedHere);
        }

        public CodeSpan PrependCodeSpan(CodeSpan prependedSpan, int insertedLines, int insertedColumns, bool includeIfInsertedHere)
        {
            // Mirrors AppendCodeSpan at prependedSpan's start. Here the end always passes true and
            // the start passes the negation of includeIfInsertedHere.
            CodeSpan result = new CodeSpan(this.StartLocation.InsertText(prependedSpan.StartLocation, insertedLines, insertedColumns, !includeIfInsertedHere),
                this.EndLocation.InsertText(prependedSpan.StartLocation, insertedLines, insertedColumns, true));

            return result;
        }

        /// <summary>
        /// Returns a new instance that represents this span with the specified code span removed.
        /// </summary>
        public CodeSpan RemoveCodeSpan(CodeSpan removedSpan)
        {
            // Applies Location.RemoveCodeSpan to each end on its own. Unlike ReplaceCodeSpan,
            // nothing is inserted afterwards.
            var result = new CodeSpan(this.StartLocation.RemoveCodeSpan(removedSpan), this.EndLocation.RemoveCodeSpan(removedSpan));
            return result;
        }
        #endregion

        #region Range checking
        /// <summary>
        /// Gets whether the specified span intersects with the current span instance
        /// </summary>
        public bool Intersects(CodeSpan span)
        {
            var current = this;

            // Both spans are normalized first, so the test below can assume start comes before
            // end. They are local struct copies, so neither caller's span changes.
            if (current.IsInverted)
            {
                current = current.Invert();
            }

            if (span.IsInverted)
            {
                span = span.Invert();
            }

            // Only strict comparisons reject, so spans that touch at one position intersect:
            // 1,1,2,5 and 2,5,3,1 share 2,5.
            if (span.StartLocation > current.EndLocation)
            {
                return false;
            }

            if (current.StartLocation > span.EndLocation)
            {
                return false;
            }

            return true;
        }

        public bool IsStrictlyAfter(CodeSpan span)
        {
            // Uses >= on the column, so a span that starts exactly where the other ends counts as
            // after it: 3,10,3,12 is strictly after 1,1,3,10.
            if (this.startLine > span.endLine)
            {
                return true;
            }

            if (this.startLine == span.endLine && this.startColumn >= span.endColumn)
            {
                return true;
            }

            return false;
        }

        public bool IsStrictlyBefore(CodeSpan span)
        {
            // Mirrors IsStrictlyAfter with <=, so 1,1,3,10 is strictly before 3,10,3,12. Neither
            // method normalizes inverted spans.
            if (this.endLine < span.startLine)
            {
                return true;
            }

            if (this.endLine == span.startLine && this.endColumn <= span.startColumn)
            {
                return true;
            }

            return false;
        }
        #endregion
    }
}
