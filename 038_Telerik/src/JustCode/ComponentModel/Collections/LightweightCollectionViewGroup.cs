/*
 * Keeps a WPF collection view group's items sorted without re-sorting: each insert or removal
 * finds its position by binary search, using a comparer built from the group's sort description. A
 * group holds either items of T or nested groups. Nested groups are found and ordered by their
 * names, and each sub-group created here reuses the parent's sort description. The leaf count
 * shown by the view is tracked apart from the items, so callers pair Add and Remove with
 * IncreaseItemCount and DecreaseItemCount.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Data;

namespace Telerik.JustCode.ComponentModel.Collections
{
    public class LightweightCollectionViewGroup<T> : CollectionViewGroup where T : class
    {
        private readonly bool isBottomLevel;
        private readonly LambdaSortDescription<T> sortDescription;
        /// <summary>
        /// Built once in the constructor, so it is never null. With a null sort description it
        /// still exists, and it then treats every pair of T items as equal.
        /// </summary>
        private readonly LambdaSortComparer<T> comparer;

        public LightweightCollectionViewGroup(object name, bool isBottomLevel, LambdaSortDescription<T> sortDescription)
            : base(name)
        {
            this.isBottomLevel = isBottomLevel;
            this.sortDescription = sortDescription;
            comparer = new LambdaSortComparer<T>(sortDescription);
        }

        public override bool IsBottomLevel
        {
            get { return isBottomLevel; }
        }

        /// <summary>
        /// ProtectedItemCount is not touched by Add or Remove; it changes only through these two
        /// methods.
        /// </summary>
        public void IncreaseItemCount()
        {
            ProtectedItemCount += 1;
        }

        public void DecreaseItemCount()
        {
            ProtectedItemCount -= 1;
        }

        public void Add(T t)
        {
            int index;
            if (comparer != null)
            {
                // A miss returns the complement of the insertion point, so ~index restores it: a
                // result of -3 means insert at 2. On a hit the item goes in at the found position,
                // inside the run of items with an equal key.
                index = ProtectedItems.BinarySearch(t, comparer);
                if (index < 0)
                {
                    index = ~index;
                }
            }
            else
            {
                index = Items.Count;
            }

            ProtectedItems.Insert(index, t);
        }

        public void Remove(T t)
        {
            int index;
            if (comparer != null)
            {
                index = ProtectedItems.BinarySearch(t, comparer);
                // A negative result means no stored item compares equal to t, so t cannot be in
                // the sorted list.
                if (index < 0)
                {
                    throw new ArgumentException("Item not found.");
                }

                // We're searching the item by value, but if there are multiple items similar to another item, we may have set at the wrong index
                // Test that index item is really the item we are searching for, else try to find the correct index manually
                bool indexFound = t.Equals(ProtectedItems[index]);
                if (!indexFound)
                {
                    // Search the index manually by searching previous items with the same score
                    for (int i = index - 1; i >= 0; --i)
                    {
                        // Items with an equal key are contiguous in a sorted list, so the scan
                        // stops at the first neighbour whose key differs.
                        if (comparer.Compare(t, ProtectedItems[i]) != 0)
                        {
                            break;
                        }
                         
                        if (t.Equals(ProtectedItems[i]))
                        {
                            index = i;

                            indexFound = true;
                            break;
                        }
                    }

                    if (!indexFound)
                    {
                        // Search the index manually by searching next items with the same score
                        for (int i = index + 1; i < Items.Count; ++i)
                        {
                            if (comparer.Compare(t, ProtectedItems[i]) != 0)
                            {
                                break;
                            }

                            if (t.Equals(ProtectedItems[i]))
                            {
                                index = i;
                                
                                indexFound = true;
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                index = -1;
                for (int i = 0; i < Items.Count; ++i)
                {
                    if (t.Equals(ProtectedItems[i]))
                    {
                        index = i;
                        break;
                    }
                }

                if (index < 0)
                {
                    throw new ArgumentException("Item not found.");
                }
            }
            

            ProtectedItems.RemoveAt(index);
        }

        public LightweightCollectionViewGroup<T> GetOrCreateSubGroup(object groupName, bool create, bool createdGroupIsBottomLevel)
        {
            // Sub-groups are not of type T, so the comparer falls back to GroupComparer. It
            // compares the name passed in with each stored group's Name, which keeps the groups
            // ordered by name.
            int index = ProtectedItems.BinarySearch(groupName, comparer);
            if (index >= 0)
            {
                return (LightweightCollectionViewGroup<T>)ProtectedItems[index];
            }
            
            if (create)
            {
                // The new group goes in at the restored insertion point and takes this group's
                // sort description, so its own items are ordered the same way.
                index = ~index;
                var newGroup = new LightweightCollectionViewGroup<T>(groupName, createdGroupIsBottomLevel, sortDescription);
                ProtectedItems.Insert(index, newGroup);
                return newGroup;
            }

            throw new ArgumentException("Group named " + groupName + " not found");
        }

        public void RemoveGroup(LightweightCollectionViewGroup<T> group)
        {
            object name = group.Name;
            // Looks up the group by name rather than by reference, so any stored group with an
            // equal name is the one removed.
            int index = ProtectedItems.BinarySearch(name, comparer);
            if (index >= 0)
            {
                ProtectedItems.RemoveAt(index);
            }
            else
            {
                throw new ArgumentException("Group not found.");
            }
        }

        /// <summary>
        /// Orders a group by its Name and any other object by itself, using the non-generic default
        /// comparer. That comparer relies on IComparable, so names must be comparable with each
        /// other, such as strings.
        /// </summary>
        private class GroupComparer : System.Collections.Generic.IComparer<object>
        {
            public static readonly GroupComparer Default = new GroupComparer();

            public int Compare(object x, object y)
            {
                var groupX = x as CollectionViewGroup;
                var groupY = y as CollectionViewGroup;

                object xToCompare = groupX == null ? x : groupX.Name;
                object yToCompare = groupY == null ? y : groupY.Name;

                return System.Collections.Comparer.Default.Compare(xToCompare, yToCompare);
            }
        }

        public class LambdaSortComparer<U> : IComparer<object> where U : class
        {
            private readonly LambdaSortDescription<U> lambdaSortDescription;

            public LambdaSortComparer(LambdaSortDescription<U> lambdaSortDescription)
            {
                this.lambdaSortDescription = lambdaSortDescription;
            }

            /// <summary>
            /// Objects of type U are compared by the sort delegate. Anything else, such as a group
            /// or a bare group name, sorts before every U and is compared with other non-U objects
            /// by GroupComparer. Descending negates both kinds of result, so with descending set
            /// the sub-groups also run in reverse name order.
            /// </summary>
            public int Compare(object x, object y)
            {
                var itemX = x as U;
                var itemY = y as U;

                // null is less than nonnull
                int result;
                if (itemX == null)
                {
                    if (itemY == null)
                    {
                        result = GroupComparer.Default.Compare(x, y);
                    }
                    else
                    {
                        result = -1;
                    }
                }
                else if (itemY == null)
                {
                    result = 1;
                }
                else
                {
                    if (lambdaSortDescription != null)
                    {
                        result = lambdaSortDescription.CompareFunc.Invoke(itemX, itemY);
                    }
                    else
                    {
                        return 0;
                    }
                }

                return (lambdaSortDescription != null && lambdaSortDescription.Descending) ? -result : result;
            }
        }
    }
}
