/*
 * Binary search over generic and non-generic lists. It returns the index of an item that compares
 * equal, or the complement of where the value would be inserted, so callers keep a list sorted by
 * inserting at ~result.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Telerik.JustCode.ComponentModel.Collections
{
    public static class ListExtensionMethods
    {
        public static int BinarySearch<T>(this IList<T> list, T value)
        {
            return list.BinarySearch(value, Comparer<T>.Default);
        }

        /// <summary>
        /// The list must already be sorted by the same comparer. Searching 6 in [2, 5, 8] moves
        /// lower to 2 and returns ~2, which is -3. An empty list returns -1.
        /// </summary>
        public static int BinarySearch<T>(this IList<T> list, T value, IComparer<T> comparer)
        {
            int lower = 0;
            int upper = list.Count - 1;

            while (lower <= upper)
            {
                // Written this way rather than (lower + upper) / 2 so the sum cannot overflow.
                int middle = lower + (upper - lower) / 2;
                int comparisonResult = comparer.Compare(value, list[middle]);
                if (comparisonResult == 0)
                {
                    return middle;
                }

                if (comparisonResult < 0)
                {
                    upper = middle - 1;
                }
                else
                {
                    lower = middle + 1;
                }
            }

            return ~lower;
        }

        public static int BinarySearch<T>(this IList list, T value, IComparer comparer)
        {
            int lower = 0;
            int upper = list.Count - 1;

            while (lower <= upper)
            {
                int middle = lower + (upper - lower) / 2;
                int comparisonResult = comparer.Compare(value, list[middle]);
                if (comparisonResult == 0)
                {
                    return middle;
                }

                if (comparisonResult < 0)
                {
                    upper = middle - 1;
                }
                else
                {
                    lower = middle + 1;
                }
            }

            return ~lower;
        }
    }
}
