/*
 * Immutable pair of values compared by value, with a hash fixed at construction and a
 * lexicographic ordering.
 */
using System.Collections.Generic;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
    internal struct Pair<T1, T2>
    {
      public static readonly Pair<T1,T2> Empty = new Pair<T1, T2>();
      public readonly T1 First;
      readonly int myHashCode;
      public readonly T2 Second;

      
      public Pair(T1 first, T2 second)
      {
        First = first;
        Second = second;
        // Null members count as 0: a First hash of 3 and a Second hash of 2 give 3 + 29 * 2 = 61.
        myHashCode = (First != null ? First.GetHashCode() : 0) + 29*(Second != null ? Second.GetHashCode() : 0);
      }


      /// <summary>
      /// Orders by First, and only on a tie by Second, using each type's default comparer.
      /// </summary>
      public static int DefaultComparer(Pair<T1, T2> p1, Pair<T1, T2> p2)
      {
        var c = Comparer<T1>.Default.Compare(p1.First, p2.First);
        if (c != 0) return c;

        c = Comparer<T2>.Default.Compare(p1.Second, p2.Second);
        return c;
      }


      public override bool Equals(object obj)
      {
        if (!(obj is Pair<T1,T2>))
          return false;
        
        var p = (Pair<T1, T2>)obj;
        if (!Equals(First, p.First)) return false;
        if (!Equals(Second, p.Second)) return false;

        return true;
      }

      public override int GetHashCode()
      {
        return myHashCode;
      }


      /// <summary>
      /// True whenever both members equal their type's default, including a pair built explicitly
      /// from default values.
      /// </summary>
      public bool IsEmpty()
      {
        return Equals(Empty);
      }


      public Pair<T2, T1> Reverse()
      {
        return new Pair<T2, T1>(Second, First);
      }
    }
}
