/*
 * Represents a 1-based line and column position in source text and works out how it shifts when
 * text is removed or inserted. Ordering is by line, then column, and Compare, CompareTo, the
 * relational operators, Min and Max all share it. RemoveCodeSpan and InsertText return adjusted
 * copies. MakeAbsolute turns a span measured from this position into document coordinates.
 */
using System;

namespace Telerik.JustCode.CommonLanguageModel
{
    public struct Location : IComparable<Location>
    {
        public static readonly Location None = new Location();

        int column;
        int line;

        public Location(int lineNo, int columnNo)
            : this()
        {
            line = lineNo;
            column = columnNo;
        }

        public int Column
        {
            get { return column; }
            set { column = value; }
        }

        public int Line
        {
            get { return line; }
            set { line = value; }
        }

        /// <summary>
        /// True only when both line and column are at least 1, so the default None reports false.
        /// </summary>
        public bool Exists
        {
            get
            {
                return column > 0 && line > 0;
            }
        }

        /// <summary>
        /// Returns exactly -1, 0 or 1 rather than the raw difference; for example, (3,9) against
        /// (3,2) gives 1.
        /// </summary>
        public static int Compare(Location left, Location right)
        {
            int lineCompareResult = left.line - right.line;
            if (lineCompareResult < 0) return -1;
            if (lineCompareResult > 0) return 1;

            int columnCompareResult = left.column - right.column;
            if (columnCompareResult < 0) return -1;
            if (columnCompareResult > 0) return 1;

            return 0;
        }

        public static bool operator ==(Location left, Location right)
        {
            return left.Line == right.Line && left.Column == right.Column;
        }

        public static bool operator >(Location left, Location right)
        {
            return left.line > right.line || (left.line == right.line && left.column > right.column);
        }

        public static bool operator >=(Location left, Location right)
        {
            return left.line > right.line || (left.line == right.line && left.column >= right.column);
        }

        public static bool operator !=(Location left, Location right)
        {
            return !(left == right);
        }

        public static bool operator <(Location left, Location right)
        {
            return left.line < right.line || (left.line == right.line && left.column < right.column);
        }

        public static bool operator <=(Location left, Location right)
        {
            return left.line < right.line || (left.line == right.line && left.column <= right.column);
        }

        public bool Equals(Location locaiton)
        {
            return this == locaiton;
        }
 

        public int CompareTo(Location other)
        {
            if (this < other) return -1;
            if (this == other) return 0;
            return 1;
        }
        
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (obj.GetType() != typeof(Location)) return false;
            return Equals((Location)obj);
        }

        public override int GetHashCode()
        {
            return (column * 397) ^ line;
        }

        public override string ToString()
        {
            return line + ", " + column;
        }

        /// <summary>
        /// On a tie, Min returns location1 and Max returns location2.
        /// </summary>
        public static Location Min(Location location1, Location location2)
        {
            if (location1 <= location2) return location1;
            return location2;
        }

        public static Location Max(Location location1, Location location2)
        {
            if (location1 <= location2) return location2;
            return location1;
        }


        /// <summary>
        /// Example: removing span (3,4)-(5,10) moves (5,20) to (3,14), because the ten columns
        /// after the span's end join the start line. A location on a later line keeps its column
        /// and moves up by LinesCount minus one lines, so it is unchanged when LinesCount is 1. A
        /// location inside the span collapses to the span's start, and one at or before the start
        /// stays put.
        /// </summary>
        public Location RemoveCodeSpan(CodeSpan removedSpan)
        {
            if (removedSpan.StartLocation >= this) return this;

            if (removedSpan.EndLocation <= this)
            {
                if (Line == removedSpan.EndLine)
                {
                    var numberOfColumns = this.Column - removedSpan.EndColumn;
                    return new Location(removedSpan.StartLine, removedSpan.StartColumn + numberOfColumns);
                }

                var numberOfRemovedLines = removedSpan.LinesCount;

                if (numberOfRemovedLines == 1) return this;

                return new Location(this.Line - numberOfRemovedLines + 1, this.Column);
            }

            return removedSpan.StartLocation;
        }

        /// <summary>
        /// Shifts this location for text inserted at location; an insertion at the same position
        /// moves it only when moveIfInsertedHere is set. Example: this is (4,10) and the insertion
        /// is at (4,3). With 0 lines and 5 columns it becomes (4,15). With 2 lines and 6 columns it
        /// becomes (6,14), as 6 + 10 - 3 + 1. An insertion on an earlier line only adds
        /// insertedLines to the line.
        /// </summary>
        public Location InsertText(Location location, int insertedLines, int insertedColumns, bool moveIfInsertedHere)
        {
            if (location < this || (moveIfInsertedHere && location == this))
            {
                if (location.Line == this.Line)
                {
                    if (insertedLines == 0)
                    {
                        return new Location(this.Line, this.Column + insertedColumns);
                    }
                    else
                    {
                        return new Location(this.Line + insertedLines, insertedColumns + this.Column - location.Column + 1);
                    }
                }

                if (insertedLines == 0) return this;

                return new Location(this.Line + insertedLines, this.Column);
            }
            return this;
        }

        public CodeSpan AsSpan()
        {
            return new CodeSpan(this, this);
        }

        public Location MoveHorizontally(int offset)
        {
            return new Location(this.line, this.column + offset);
        }

        /// <summary>
        /// relativeSpan uses 1-based coordinates counted from this point, and only positions on its
        /// first line get this column added. Example: this is (10,5) and relative (1,3)-(2,4) gives
        /// (10,7)-(11,4).
        /// </summary>
        public CodeSpan MakeAbsolute(CodeSpan relativeSpan)
        {
            return new CodeSpan(this.Line + relativeSpan.StartLine - 1,
                relativeSpan.StartLine == 1 ? this.Column + relativeSpan.StartColumn - 1 : relativeSpan.StartColumn,
                this.Line + relativeSpan.EndLine - 1,
                relativeSpan.EndLine == 1 ? this.Column + relativeSpan.EndColumn - 1 : relativeSpan.EndColumn);
        }

        /// <summary>
        /// Builds a relative span from (1,1) to one past the string's inserted line and column
        /// counts, then places it at this location.
        /// </summary>
        public CodeSpan MakeAbsolute(string str)
        {
            return MakeAbsolute(new CodeSpan(1, 1, str.GetInsertedLines()+1, str.GetInsertedColumns()+1));
        }
    }
}
