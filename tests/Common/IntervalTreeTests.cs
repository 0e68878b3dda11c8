/*
 * Checks the overlap query of the interval tree: 4–10 and 1–30 meet 6–11, while 1–5 and 12–20 do
 * not, and no stored interval reaches 31–40.
 */
using System.Linq;
using Telerik.JustCode.BaseClassLibraryExtensions;
using Xunit;

namespace Tests.Common
{
    public class IntervalTreeTests
    {
        [Fact]
        public void AnswersWhichIntervalsOverlapAQuery()
        {
            var tree = new IntervalTree<string>();
            tree.Add(new Interval(1, 5), "a");
            tree.Add(new Interval(4, 10), "b");
            tree.Add(new Interval(12, 20), "c");
            tree.Add(new Interval(1, 30), "d");

            var found = tree.GetValuesOfIntervalsIntersectingWith(new Interval(6, 11)).OrderBy(v => v).ToArray();

            Assert.Equal(new[] { "b", "d" }, found);
            Assert.Empty(tree.GetValuesOfIntervalsIntersectingWith(new Interval(31, 40)));
        }
    }
}
