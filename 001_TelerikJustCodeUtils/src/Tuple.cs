/*
 * Holds two to four values as settable properties. Each arity inherits the next smaller one, down
 * to the single-value Tuple<T> in another namespace, and each constructor passes the earlier
 * values to its base, so a larger tuple fits wherever a smaller one with the same leading types is
 * expected.
 */
using Telerik.JustCode.BaseClassLibraryExtensions;

namespace Telerik.JustCode.Utils
{
    public class Tuple<T, T2> : Tuple<T>
    {
        public Tuple(T first, T2 second)
            : base(first)
        {
            Second = second;
        }

        public T2 Second { get; set; }
    }

    public class Tuple<T, T2, T3> : Tuple<T, T2>
    {
        public Tuple(T first, T2 second, T3 third)
            : base(first, second)
        {
            Third = third;
        }

        public T3 Third { get; set; }
    }

    public class Tuple<T, T2, T3, T4> : Tuple<T, T2, T3>
    {
        public Tuple(T first, T2 second, T3 third, T4 fourth)
            : base(first, second, third)
        {
            Fourth = fourth;
        }

        public T4 Fourth { get; set; }
    }
}
namespace Telerik.JustCode.BaseClassLibraryExtensions
{
    public class Tuple<T>
    {
        public Tuple(T first)
        {
            First = first;
        }

        public T First { get; set; }
    }
}
