/*
 * An integer range that includes both of its bounds, with an overlap test and a bracketed text
 * form such as "[2, 7]".
 */
namespace Telerik.JustCode.BaseClassLibraryExtensions
{
    /// <summary>
    /// A closed range of positions [Start, End].
    /// </summary>
    public struct Interval
    {
        public Interval(int start, int end)
            : this()
        {
            this.Start = start;
            this.End = end;
        }

        public int Start { get; private set; }

        public int End { get; private set; }

        public bool IntersectsWith(Interval other)
        {
            // Both ends count, so [1, 3] and [3, 5] intersect at 3, while [1, 2] and [3, 5] do
            // not.
            return this.Start <= other.End && other.Start <= this.End;
        }

        public override string ToString()
        {
            return "[" + this.Start + ", " + this.End + "]";
        }
    }
}
