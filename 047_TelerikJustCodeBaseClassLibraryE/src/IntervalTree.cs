/*
 * Stores intervals with attached values in a self-balancing binary search tree ordered by interval
 * Start, and answers overlap, exact-match and ordered-enumeration queries. Each node holds one
 * primary interval for its Start and, in Range, every other interval sharing that Start, keyed by
 * End; no End in a node's Range exceeds its primary End. Insertion and deletion recurse down from
 * the root and return the possibly rotated subtree root to the caller, using two ref flags: one
 * says whether the subtree height changed, the other whether anything was stored or removed. Each
 * node's Max, the largest End in its subtree, is recomputed on the way back up and after
 * rotations, and the overlap searches use it to skip subtrees. Parent links, kept up by rotations
 * and deletions, let the ordered enumerations step from node to node without recursion.
 */
using System;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Collections.Generic;

namespace Telerik.JustCode.BaseClassLibraryExtensions
{
    /// <summary>
    /// Callers work with whole intervals while the nested node type does the balancing; this outer
    /// class only holds the root, keeps the stored-pair count and forwards each operation to node
    /// methods starting at the root.
    /// </summary>
    public class IntervalTree<TValue>
    {
        /// <summary>
        /// Null when the tree is empty; every mutating call replaces it with the subtree root
        /// returned by the node-level Add or Delete, since a rotation can move a different node to
        /// the top.
        /// </summary>
        private IntervalNode root;
        /// <summary>
        /// Number of interval/value pairs stored, counting each pair merged into an existing node's
        /// Range, not the number of nodes; raised on each successful Add, lowered on each
        /// successful Delete, zeroed by Clear.
        /// </summary>
        private int count;

        /// <summary>
        /// Callback for the in-order walk; level is the depth below the root, starting at 0, which
        /// Print turns into indentation.
        /// </summary>
        private delegate void VisitNodeHandler<TNode>(TNode node, int level);

        /// <summary>
        /// One AVL node. Balance is the height of the right subtree minus that of the left and
        /// stays within -1..+1 between operations; the static Add and Delete let it reach ±2 only
        /// briefly before rotating.
        /// </summary>
        private class IntervalNode
        {
            /// <summary>
            /// Back link used by Successor for in-order stepping; rotations and structural deletes
            /// rewrite it, and it is null at the root.
            /// </summary>
            private IntervalNode parent;
            /// <summary>
            /// Mirrors Range's keys and is created together with Range; membership is checked
            /// before Range.Add because SortedList.Add throws on a duplicate key.
            /// </summary>
            private HashSet<int> usedKeys;

            public int Balance { get; private set; }
            public IntervalNode Left { get; private set; }
            public IntervalNode Right { get; private set; }
            /// <summary>
            /// The primary interval for this node's Start; its End is never smaller than any key in
            /// Range, so Max and the overlap searches can rely on it alone to represent the group.
            /// </summary>
            public Interval Interval { get; private set; }

            public TValue Value { get; private set; }

            /// <summary>
            /// Other intervals with the same Start, keyed by End in descending order through
            /// IntervalComparer, each key holding the values added under that End in insertion
            /// order; null while the node holds a single interval.
            /// </summary>
            public SortedList<int, List<TValue>> Range { get; private set; }

            /// <summary>
            /// Highest endpoint of this node or any node in its subtree.
            /// </summary>
            public int Max { get; private set; }

            /// <summary>
            /// A fresh node is a balanced leaf, so Max equals its own End; Range stays null until a
            /// second interval with the same Start arrives.
            /// </summary>
            public IntervalNode(Interval interval, TValue value)
            {
                this.Left = null;
                this.Right = null;
                this.Balance = 0;

                this.Interval = interval;
                this.Value = value;

                this.Max = interval.End;
            }

            /// <summary>
            /// Add a value to the tree
            /// </summary>
            /// <param name="elem">The node to serve as the root to insert the value under in the tree</param>
            /// <param name="interval">The interval for the given data</param>
            /// <param name="value">The value to store at the given interval</param>
            /// <param name="wasAdded">True if the data was added to the tree, false if it wasn't</param>
            /// <returns>The node that should now be the new root of the tree</returns>

            [Pure]
            public static IntervalNode Add(IntervalNode elem, Interval interval, TValue value, ref bool wasAdded, ref bool wasSuccessful)
            {
                // wasAdded means the returned subtree grew one level taller and is cleared once a
                // balance change absorbs the growth; wasSuccessful is set on both storing paths, a
                // new leaf or a merge into a node with the same Start, so it ends true on every
                // call. A null subtree is the insertion point: the new leaf is returned for the
                // caller to link in.
                if (elem == null)
                {
                    elem = new IntervalNode(interval, value);
                    wasAdded = true;
                    wasSuccessful = true;
                    return elem;
                }
                else
                {
                    IntervalNode added = null;

                    // Descent is by Start only; End never decides the direction, so all intervals
                    // sharing a Start meet at one node.
                    if (interval.Start < elem.Interval.Start)
                    {
                        added = IntervalNode.Add(elem.Left, interval, value, ref wasAdded, ref wasSuccessful);

                        // The returned child differs from the old one only when a leaf was created
                        // or a rotation moved another node up; then both the child link and the
                        // parent back link are set.
                        if (elem.Left != added)
                        {
                            elem.Left = added;
                            added.parent = elem;
                        }

                        if (wasAdded)
                        {
                            // The left side grew, so Balance moves toward -1. Landing on 0 means
                            // the left had been the shorter side and this subtree's height is
                            // unchanged, so growth stops propagating; landing on -1 leaves
                            // wasAdded set so ancestors adjust too; -2 needs a rotation.
                            --elem.Balance;

                            if (elem.Balance == 0)
                            {
                                wasAdded = false;
                            }
                            else if (elem.Balance == -2)
                            {
                                // Left-right case: the left child leans right, so its right child
                                // G is rotated up twice to become the subtree root. G's old
                                // balance decides the new ones: if G was +1, its shorter left part
                                // ends under the old left child, which becomes -1; if G was -1,
                                // the old root becomes +1; otherwise both are 0.
                                if (elem.Left.Balance == +1)
                                {
                                    var rightBalance = elem.Left.Right.Balance;

                                    elem.Left = IntervalNode.RotateLeft(elem.Left);
                                    elem = IntervalNode.RotateRight(elem);

                                    elem.Balance = 0;
                                    elem.Left.Balance = (rightBalance == 1) ? -1 : 0;
                                    elem.Right.Balance = (rightBalance == -1) ? +1 : 0;
                                }
                                else if (elem.Left.Balance == -1)
                                {

                                    // Left-left case: one right rotation lifts the left child and
                                    // leaves both it and the old root balanced.
                                    elem = IntervalNode.RotateRight(elem);

                                    elem.Balance = 0;
                                    elem.Right.Balance = 0;
                                }

                                // After either rotation the subtree is back to its height before
                                // the insert, so ancestors need no change.
                                wasAdded = false;
                            }
                        }
                    }
                    else if (interval.Start > elem.Interval.Start)
                    {
                        added = IntervalNode.Add(elem.Right, interval, value, ref wasAdded, ref wasSuccessful);

                        if (elem.Right != added)
                        {
                            elem.Right = added;
                            added.parent = elem;
                        }

                        if (wasAdded)
                        {
                            // Mirror of the left branch: the right side grew, so Balance moves
                            // toward +1, and +2 triggers the right-left or right-right rotation.
                            ++elem.Balance;

                            if (elem.Balance == 0)
                            {
                                wasAdded = false;
                            }
                            else if (elem.Balance == +2)
                            {
                                // Right-left case with the same bookkeeping as the left-right
                                // case, reading the balance of the right child's left child before
                                // it is rotated up.
                                if (elem.Right.Balance == -1)
                                {
                                    var leftBalance = elem.Right.Left.Balance;

                                    elem.Right = IntervalNode.RotateRight(elem.Right);
                                    elem = IntervalNode.RotateLeft(elem);

                                    elem.Balance = 0;
                                    elem.Left.Balance = (leftBalance == +1) ? -1 : 0;
                                    elem.Right.Balance = (leftBalance == -1) ? +1 : 0;
                                }
                                else if (elem.Right.Balance == +1)
                                {
                                    elem = IntervalNode.RotateLeft(elem);

                                    elem.Balance = 0;
                                    elem.Left.Balance = 0;
                                }

                                wasAdded = false;
                            }
                        }
                    }
                    else
                    {
                        // Same Start: no node is created and the shape is unchanged, so wasAdded
                        // stays false and the pair is merged into this node's group.
                        elem.AddIntervalValuePair(interval, value);
                        wasSuccessful = true;
                    }

                    // Runs on every node of the insertion path after its children are final, so a
                    // new End reaches Max all the way up; rotations have already recomputed the
                    // nodes they moved.
                    IntervalNode.ComputeMax(elem);
                }

                return elem;
            }

            /// <summary>
            /// Updates the Max value of a node based on its children.
            /// </summary>
            /// <remarks>
            /// Should only be called after the Left and Right values
            /// have already been updated.
            /// </remarks>
            public static void ComputeMax(IntervalNode node)
            {
                // Max is the largest of the node's own End and its children's Max; for example own
                // End 7, left Max 12 and right Max 9 give 12.
                var localEnd = node.Interval.End;

                if (node.Left == null && node.Right == null)
                {
                    node.Max = localEnd;
                    return;
                }
                else if (node.Left == null)
                {
                    node.Max = (localEnd >= node.Right.Max) ? localEnd : node.Right.Max;
                    return;
                }
                else if (node.Right == null)
                {
                    node.Max = (localEnd >= node.Left.Max) ? localEnd : node.Left.Max;
                    return;
                }

                var leftMax = node.Left.Max;
                var rightMax = node.Right.Max;

                if (leftMax >= rightMax)
                    node.Max = (localEnd >= leftMax) ? localEnd : leftMax;
                else
                    node.Max = (localEnd >= rightMax) ? localEnd : rightMax;
            }

            /// <summary>
            /// Leftmost node of the subtree, the one with the smallest Start; a null argument is
            /// returned as null.
            /// </summary>
            public static IntervalNode FindMin(IntervalNode node)
            {
                while (node != null && node.Left != null)
                    node = node.Left;
                return node;
            }

            /// <summary>
            /// Rightmost node of the subtree, the one with the largest Start; a null argument is
            /// returned as null.
            /// </summary>
            public static IntervalNode FindMax(IntervalNode node)
            {
                while (node != null && node.Right != null)
                    node = node.Right;
                return node;
            }

            /// <summary>
            /// Yields the Range entries in descending End order, rebuilding each interval from this
            /// node's Start and the key; each value under one key comes with the same interval. The
            /// primary interval is not included.
            /// </summary>
            public IEnumerable<KeyValuePair<Interval, TValue>> GetRange()
            {
                if (this.Range != null)
                    foreach (var valueInRange in this.Range)
                    {
                        var intervalFromRange = new Interval(this.Interval.Start, valueInRange.Key);

                        foreach (var val in valueInRange.Value)
                            yield return new KeyValuePair<Interval, TValue>(intervalFromRange, val);
                    }
            }

            /// <summary>
            /// Walks Range from the longest interval to the shortest and stops at the first one
            /// that does not intersect toFind, relying on the descending order: the entries that
            /// follow share the Start and end no later.
            /// </summary>
            public IEnumerable<TValue> GetRangeOverlappingWith(Interval toFind)
            {
                if (this.Range != null)
                    foreach (var valueInRange in this.Range)
                    {
                        var intervalFromRange = new Interval(this.Interval.Start, valueInRange.Key);

                        if (intervalFromRange.IntersectsWith(toFind))
                            foreach (var val in valueInRange.Value)
                                yield return val;
                        else
                            yield break;
                    }
            }

            /// <summary>
            /// Same entries as GetRange but walked by index from the last key down, so Ends come
            /// out ascending; callers that yield the primary, the longest, afterwards list a node's
            /// whole group shortest first.
            /// </summary>
            public IEnumerable<KeyValuePair<Interval, TValue>> GetRangeReverse()
            {
                if (this.Range != null && this.Range.Count > 0)
                    for (int i = this.Range.Count - 1; i >= 0; i--)
                    {
                        var key = this.Range.Keys[i];

                        var intervalFromRange = new Interval(this.Interval.Start, key);

                        foreach (var value in this.Range[key])
                            yield return new KeyValuePair<Interval, TValue>(intervalFromRange, value);
                    }
            }

            /// <summary>
            /// In-order successor through parent links: the leftmost node of the right subtree if
            /// there is one, else the first ancestor reached from its left side; null after the
            /// node with the largest Start.
            /// </summary>
            public IntervalNode Successor()
            {
                if (this.Right != null) { return IntervalNode.FindMin(this.Right); }
                IntervalNode node = this;
                // Climbing while arriving from a right child skips ancestors with smaller Starts,
                // which come earlier in the order.
                while (node.parent != null && node.parent.Right == node) { node = node.parent; }
                return node.parent;
            }

            [Pure]
            public static IntervalNode Delete(IntervalNode node, Interval arg, ref bool wasDeleted, ref bool wasSuccessful)
            {
                // node must not be null. wasDeleted means the returned subtree became one level
                // shorter; wasSuccessful means a pair was actually removed. A Start that is not in
                // the tree ends at a missing child with both flags false, and nothing on the path
                // changes except a recomputed Max.
                IntervalNode deleted = null;

                if (arg.Start < node.Interval.Start)
                {
                    if (node.Left != null)
                    {
                        deleted = IntervalNode.Delete(node.Left, arg, ref wasDeleted, ref wasSuccessful);

                        if (node.Left != deleted)
                            node.Left = deleted;

                        // The left side shrank, so Balance moves toward +1.
                        if (wasDeleted)
                            ++node.Balance;
                    }
                }
                else if (arg.Start == node.Interval.Start)
                {
                    // A node is unlinked only when its primary matches and it has no Range;
                    // otherwise the match is resolved inside the node's group and the tree shape
                    // stays the same.
                    if (arg.End.CompareTo(node.Interval.End) == 0 && node.Range == null)
                    {
                        if (node.Left != null && node.Right != null)
                        {
                            // With two children the node keeps its place: it trades payload with
                            // the leftmost node of its right subtree, the next Start, and the
                            // original interval, now stored there, is deleted from the right
                            // subtree, where that node has no left child and is unlinked directly.
                            var successor = IntervalNode.FindMin(node.Right);
                            // Copied before Swap, because afterwards node.Interval holds the
                            // successor's interval.
                            var argCopy = node.Interval;

                            node.Swap(successor);

                            wasDeleted = false;
                            deleted = IntervalNode.Delete(node.Right, argCopy, ref wasDeleted, ref wasSuccessful);

                            if (node.Right != deleted)
                                node.Right = deleted;

                            if (wasDeleted)
                                --node.Balance;
                        }
                        else
                        {
                            // At most one child: that child, or null for a leaf, replaces this
                            // node and takes over its parent link, so this subtree becomes one
                            // level shorter.
                            if (node.Left == null)
                            {
                                wasDeleted = true;
                                wasSuccessful = true;
                                if (node.Right != null)
                                    node.Right.parent = node.parent;

                                return node.Right;
                            }
                            else
                            {
                                wasDeleted = true;
                                wasSuccessful = true;
                                if (node.Left != null)
                                    node.Left.parent = node.parent;

                                return node.Left;
                            }
                        }
                    }
                    else
                    {
                        // Either the End differs from the primary or the node has a Range; the
                        // node stays in the tree, and only wasSuccessful reports whether a
                        // matching End was found.
                        wasSuccessful = node.DeleteIntervalFromNodeWithRange(arg);
                    }
                }
                else
                {
                    if (node.Right != null)
                    {
                        deleted = IntervalNode.Delete(node.Right, arg, ref wasDeleted, ref wasSuccessful);

                        if (node.Right != deleted)
                            node.Right = deleted;

                        if (wasDeleted)
                            --node.Balance;
                    }
                }

                // Recomputed for every node on the search path, since the removed End may have
                // been its subtree's largest.
                IntervalNode.ComputeMax(node);

                if (wasDeleted)
                {
                    // After a shrink, ±1 means the node was balanced before, so its height is
                    // unchanged and ancestors need no update; 0 means the taller side was cut, and
                    // wasDeleted stays set so the shrink continues upward.
                    if (node.Balance == +1 || node.Balance == -1)
                    {
                        wasDeleted = false;
                        return node;
                    }
                    else if (node.Balance == -2)
                    {
                        // Left-right double rotation with balances fixed as in Add; the subtree
                        // ends one level shorter, so wasDeleted stays set.
                        if (node.Left.Balance == 1)
                        {
                            var rightBalance = node.Left.Right.Balance;
                            node.Left = IntervalNode.RotateLeft(node.Left);
                            node = IntervalNode.RotateRight(node);

                            node.Balance = 0;
                            node.Left.Balance = (rightBalance == 1) ? -1 : 0;
                            node.Right.Balance = (rightBalance == -1) ? +1 : 0;
                        }
                        else if (node.Left.Balance == -1)
                        {
                            // Left-left single rotation; the result is one level shorter, so the
                            // shrink keeps propagating.
                            node = IntervalNode.RotateRight(node);

                            node.Balance = 0;
                            node.Right.Balance = 0;
                        }
                        else if (node.Left.Balance == 0)
                        {
                            // With a balanced left child, one right rotation keeps the subtree's
                            // height, leaving the new root at +1 and the old root at -1, so
                            // propagation stops here.
                            node = IntervalNode.RotateRight(node);
                            node.Balance = +1;
                            node.Right.Balance = -1;

                            wasDeleted = false;
                        }
                    }
                    else if (node.Balance == +2)
                    {
                        // Mirror cases for a node that became right-heavy after its left side
                        // shrank.
                        if (node.Right.Balance == -1)
                        {
                            var leftBalance = node.Right.Left.Balance;
                            node.Right = IntervalNode.RotateRight(node.Right);
                            node = IntervalNode.RotateLeft(node);

                            node.Balance = 0;
                            node.Left.Balance = (leftBalance == +1) ? -1 : 0;
                            node.Right.Balance = (leftBalance == -1) ? +1 : 0;
                        }
                        else if (node.Right.Balance == +1)
                        {
                            node = IntervalNode.RotateLeft(node);


                            node.Balance = 0;
                            node.Left.Balance = 0;
                        }
                        else if (node.Right.Balance == 0)
                        {
                            // Balanced right child: a single left rotation keeps the height, so
                            // the shrink stops here with the new root at -1 and the old root at
                            // +1.
                            node = IntervalNode.RotateLeft(node);
                            node.Balance = -1;
                            node.Left.Balance = 1;

                            wasDeleted = false;
                        }
                    }
                }

                return node;
            }

            /// <summary>
            /// Lifts the right child B above node; B's left subtree M, whose Starts lie between the
            /// two, becomes node's right subtree. node's Max is recomputed before B's because B's
            /// now depends on it. The former parent's child link is redirected to B, and Balance is
            /// left for the caller to set.
            /// </summary>
            private static IntervalNode RotateLeft(IntervalNode node)
            {
                var B = node.Right;
                var M = B.Left;

                node.Right = M;

                IntervalNode.ComputeMax(node);

                var parent = node.parent;

                if (M != null)
                    M.parent = node;

                B.Left = node;

                IntervalNode.ComputeMax(B);

                node.parent = B;

                if (parent != null)
                {
                    if (parent.Left == node)
                    {
                        parent.Left = B;
                    }
                    else
                    {
                        parent.Right = B;
                    }
                }

                B.parent = parent;

                return B;
            }

            /// <summary>
            /// Mirror of RotateLeft: the left child A becomes the subtree root and A's right
            /// subtree moves under node's left.
            /// </summary>
            private static IntervalNode RotateRight(IntervalNode node)
            {
                var A = node.Left;
                var M = A.Right;

                node.Left = M;

                IntervalNode.ComputeMax(node);

                var parent = node.parent;

                if (M != null)
                    M.parent = node;

                A.Right = node;

                IntervalNode.ComputeMax(A);

                node.parent = A;

                if (parent != null)
                {
                    if (parent.Left == node)
                    {
                        parent.Left = A;
                    }
                    else
                    {
                        parent.Right = A;
                    }
                }

                A.parent = parent;

                return A;
            }

            /// <summary>
            /// Delete a value from the range of a node
            /// </summary>
            /// <param name="interval">The interval of the element to delete</param>
            /// <returns>True if a value with the given interval was found and removed</returns>
            private bool DeleteIntervalFromNodeWithRange(Interval interval)
            {
                // Matching is by End only, since the Start already matched, and under a matching
                // End the oldest value is removed. resultIndex 0 means the primary matched; i + 1
                // means Range key i matched, which keeps 0 free to mark the primary.
                if (this.Range != null && this.Range.Count > 0)
                {
                    int resultIndex = -1;
                    var keys = this.Range.Keys;

                    int count = keys.Count;

                    // A match with the primary takes precedence even when Range also holds a key
                    // equal to its End.
                    if (interval.End == this.Interval.End)
                        resultIndex = 0;
                    else if (count > 12)
                    {
                        // With more than 12 keys the SortedList binary search is used; smaller
                        // lists are scanned directly.
                        int index = Range.IndexOfKey(interval.End);

                        if (index >= 0)
                            resultIndex = index + 1;
                    }
                    else
                    {
                        for (int i = 0; i < count; i++)
                            if (interval.End == keys[i])
                            {
                                resultIndex = i + 1;
                                break;
                            }
                    }

                    if (resultIndex < 0)
                        return false;

                    if (resultIndex == 0)
                    {
                        // The primary is replaced by the oldest value under the largest remaining
                        // End, keys[0], so the primary End stays the largest in the group; for
                        // example primary [5,20] with Range {15:[C], 10:[A]} becomes [5,15] C with
                        // Range {10:[A]}.
                        this.Interval = new Interval(this.Interval.Start, keys[0]);
                        this.Value = this.Range[keys[0]].FirstOrDefault();
                        this.Range[keys[0]].RemoveAt(0);

                        if (this.Range[keys[0]].Count == 0)
                        {
                            this.usedKeys.Remove(keys[0]);
                            this.Range.Remove(keys[0]);
                        }
                    }
                    else if (resultIndex > 0)
                    {
                        // Removes the oldest value stored under the matched End, not a particular
                        // value; the key goes once its list is empty.
                        this.Range[keys[resultIndex - 1]].RemoveAt(0);

                        if (this.Range[keys[resultIndex - 1]].Count == 0)
                        {
                            this.usedKeys.Remove(keys[resultIndex - 1]);
                            this.Range.Remove(keys[resultIndex - 1]);
                        }

                    }

                    // An empty Range goes back to null, so Delete can later unlink this node when
                    // its primary matches.
                    if (this.Range.Count == 0)
                        this.Range = null;

                    return true;
                }

                return false;
            }

            /// <summary>
            /// Finds the node for start by comparing Starts and returns its whole group in
            /// ascending End order with the primary last; null when no node has that Start.
            /// </summary>
            public static List<KeyValuePair<Interval, TValue>> GetIntervalsStartingAt(IntervalNode subtree, int start)
            {
                if (subtree != null)
                {
                    if (start < subtree.Interval.Start)
                    {
                        return IntervalNode.GetIntervalsStartingAt(subtree.Left, start);
                    }
                    else if (start > subtree.Interval.Start)
                    {
                        return IntervalNode.GetIntervalsStartingAt(subtree.Right, start);
                    }
                    else
                    {
                        List<KeyValuePair<Interval, TValue>> valuesReversed = new List<KeyValuePair<Interval, TValue>>();

                        if (subtree.Range != null)
                        {
                            foreach (var value in subtree.GetRangeReverse())
                            {
                                valuesReversed.Add(value);
                            }
                        }

                        valuesReversed.Add(new KeyValuePair<Interval, TValue>(subtree.Interval, subtree.Value));

                        return valuesReversed;
                    }
                }

                return null;
            }

            /// <summary>
            /// Lazily yields the values of intersecting intervals in Start order, left subtree then
            /// this node then right subtree, pruning the recursion by comparing toFind against
            /// Start and Max.
            /// </summary>
            public IEnumerable<TValue> GetValuesOfIntervalsIntersectingWith(Interval toFind)
            {
                //If toFind is to the "left" of this node, then we can limit the range we are going to search to the left subtree.
                if (toFind.End < this.Interval.Start)
                {
                    if (this.Left != null)
                        foreach (var value in this.Left.GetValuesOfIntervalsIntersectingWith(toFind))
                            yield return value;

                    yield break;
                }
                else
                {
                    // toFind may have a non-empty intersection with this subtree
                    if (toFind.Start <= this.Max)
                    {
                        // Here toFind.Start <= Max, so something in this subtree may still end
                        // late enough; the left subtree is searched before this node to keep Start
                        // order.
                        if (this.Left != null)
                            foreach (var value in this.Left.GetValuesOfIntervalsIntersectingWith(toFind))
                                yield return value;
                    }
                    else
                    {
                        // toFind starts after every End in this subtree, so this node and its left
                        // subtree are skipped and only the right subtree is visited.
                        if (this.Right != null)
                            foreach (var value in this.Right.GetValuesOfIntervalsIntersectingWith(toFind))
                                yield return value;

                        yield break;
                    }
                }

                // If the interval intersects the toFind interval - return the value:
                if (this.Interval.IntersectsWith(toFind))
                {
                    yield return this.Value;

                    // Range entries are checked only when the primary, the longest interval at
                    // this Start, intersects.
                    if (this.Range != null && this.Range.Count > 0)
                    {
                        foreach (var val in this.GetRangeOverlappingWith(toFind))
                            yield return val;
                    }
                }

                // The right subtree holds larger Starts that may still fall inside toFind, so it
                // is visited whenever this node is not left of toFind.
                if (this.Right != null)
                    foreach (var value in this.Right.GetValuesOfIntervalsIntersectingWith(toFind))
                        yield return value;
            }

            /// <summary>
            /// Same pruned in-order search as GetValuesOfIntervalsIntersectingWith, but yielding
            /// each interval together with its value.
            /// </summary>
            public IEnumerable<KeyValuePair<Interval, TValue>> GetIntervalsIntersectingWith(Interval toFind)
            {
                //If toFind is to the "left" of this node, then we can limit the range we are going to search to the left subtree.
                if (toFind.End < this.Interval.Start)
                {
                    if (this.Left != null)
                        foreach (var value in this.Left.GetIntervalsIntersectingWith(toFind))
                            yield return value;

                    yield break;
                }
                else
                {
                    // toFind may have a non-empty intersection with this subtree
                    if (toFind.Start <= this.Max)
                    {
                        if (this.Left != null)
                            foreach (var value in this.Left.GetIntervalsIntersectingWith(toFind))
                                yield return value;
                    }
                    else
                    {
                        if (this.Right != null)
                            foreach (var value in this.Right.GetIntervalsIntersectingWith(toFind))
                                yield return value;

                        yield break;
                    }
                }

                // If the interval intersects the toFind interval - return the value:
                if (this.Interval.IntersectsWith(toFind))
                {
                    yield return new KeyValuePair<Interval, TValue>(this.Interval, this.Value);

                    if (this.Range != null && this.Range.Count > 0)
                    {
                        // GetRange runs from longest to shortest, so the first miss ends the scan
                        // of this group.
                        foreach (var val in this.GetRange())
                            if (val.Key.IntersectsWith(toFind))
                                yield return val;
                            else
                                break;
                    }
                }

                if (this.Right != null)
                    foreach (var value in this.Right.GetIntervalsIntersectingWith(toFind))
                        yield return value;
            }

            /// <summary>
            /// Update the data stored in this node - either making it the root of the range for this node,
            /// or replacing it as the root with the given interval/value, until the range is empty.
            /// </summary>
            /// <param name="interval">The interval associated with the stored value</param>
            /// <param name="value">The value to store</param>
            private void AddIntervalValuePair(Interval interval, TValue value)
            {
                // Range and usedKeys are created together when a second interval with this Start
                // arrives.
                if (this.Range == null)
                {
                    this.Range = new SortedList<int, List<TValue>>(new IntervalComparer());
                    this.usedKeys = new HashSet<int>();
                }

                // A longer interval takes over as primary and the old primary moves into Range
                // under its End; otherwise the new pair joins Range. For example primary [5,10] A
                // plus [5,20] B gives primary [5,20] B with Range {10:[A]}; a later [5,20] D is
                // not longer and lands in Range under 20.
                if (interval.End > this.Interval.End)
                {
                    if (!this.usedKeys.Contains(this.Interval.End))
                    {
                        this.Range.Add(this.Interval.End, new List<TValue>());
                        this.usedKeys.Add(this.Interval.End);
                    }

                    this.Range[this.Interval.End].Add(this.Value);

                    this.Interval = interval;
                    this.Value = value;
                }
                else
                {
                    if (!this.usedKeys.Contains(interval.End))
                    {
                        this.Range.Add(interval.End, new List<TValue>());
                        this.usedKeys.Add(interval.End);
                    }

                    this.Range[interval.End].Add(value);
                }
            }

            /// <summary>
            /// Swap the data at one node with the data at another node
            /// </summary>
            /// <param name="node">The node to swap with the current node</param>
            private void Swap(IntervalNode node)
            {
                // Exchanges only payload (interval, value, Range, usedKeys); child and parent
                // links, Balance and Max stay with the node positions, so Max must be recomputed
                // along the path afterwards, as Delete does.
                Interval tmpInterval = this.Interval;
                TValue tmpValue = this.Value;
                var tmpRange = this.Range;
                var tmpUsedKeys = this.usedKeys;

                this.Interval = node.Interval;
                this.Value = node.Value;
                this.Range = node.Range;
                this.usedKeys = node.usedKeys;

                node.Interval = tmpInterval;
                node.Value = tmpValue;
                node.Range = tmpRange;
                node.usedKeys = tmpUsedKeys;
            }

            /// <summary>
            /// Reverses int ordering so Range keeps its keys from the largest End to the smallest.
            /// </summary>
            private class IntervalComparer : IComparer<int>
            {
                [Pure]
                public int Compare(int x, int y)
                {
                    return -1 * x.CompareTo(y);
                }
            }

            /// <summary>
            /// Visit each node and execute a defined operation
            /// </summary>
            /// <param name="visitor">The handler for visiting a node</param>
            /// <param name="level">The depth level in the tree of the current node</param>
            public void Visit(VisitNodeHandler<IntervalNode> visitor, int level)
            {
                // In-order walk, so nodes are visited by ascending Start; level grows by one per
                // step down.
                if (this.Left != null)
                    this.Left.Visit(visitor, level + 1);

                visitor.Invoke(this, level);


                if (this.Right != null)
                    this.Right.Visit(visitor, level + 1);
            }
        }

        public IntervalTree() : this(null)
        {
        }

        /// <summary>
        /// Builds the tree by adding each pair in sequence; a null sequence gives an empty tree.
        /// </summary>
        public IntervalTree(IEnumerable<KeyValuePair<Interval, TValue>> elems)
        {
            if (elems != null)
            {
                foreach (var pair in elems)
                {
                    this.Add(pair.Key, pair.Value);
                }
            }
        }

        /// <summary>
        /// Convenience overload that discards the success flag.
        /// </summary>
        public void Add(int x, int y, TValue value)
        {
            this.Add(new Interval(x, y), value);
        }

        public bool Add(Interval interval, TValue value)
        {
            bool wasAdded = false;
            bool wasSuccessful = false;

            // The returned node becomes the root because a rotation at the top can replace it.
            this.root = IntervalNode.Add(this.root, interval, value, ref wasAdded, ref wasSuccessful);

            if (this.root != null)
                IntervalNode.ComputeMax(this.root);

            if (wasSuccessful)
                ++count;

            return wasSuccessful;
        }

        /// <summary>
        /// Removes one stored pair matching both Start and End of arg; under a shared End the
        /// oldest value goes. Returns false when nothing matched or the tree is empty.
        /// </summary>
        public bool Delete(Interval arg)
        {
            if (this.root != null)
            {
                var wasDeleted = false;
                var wasSuccessful = false;

                this.root = IntervalNode.Delete(this.root, arg, ref wasDeleted, ref wasSuccessful);

                if (this.root != null)
                    IntervalNode.ComputeMax(this.root);

                if (wasSuccessful)
                    --count;

                return wasSuccessful;
            }
            
            return false;
        }

        /// <summary>
        /// Deferred: the root is not read until enumeration starts, and an empty tree yields
        /// nothing.
        /// </summary>
        public IEnumerable<TValue> GetValuesOfIntervalsIntersectingWith(Interval toFind)
        {
            if (this.root != null)
                foreach (var value in this.root.GetValuesOfIntervalsIntersectingWith(toFind))
                    yield return value;
            else
                yield break;
        }

        /// <summary>
        /// Not an iterator: the root is read at call time, so a tree that is empty then gives an
        /// empty sequence even if items are added before enumeration.
        /// </summary>
        public IEnumerable<KeyValuePair<Interval, TValue>> GetIntervalsIntersectingWith(Interval toFind)
        {
            if (this.root != null)
                return this.root.GetIntervalsIntersectingWith(toFind);
            else
                return Enumerable.Empty<KeyValuePair<Interval, TValue>>();
        }

        /// <summary>
        /// Returns null, not an empty list, when no interval starts at arg.
        /// </summary>
        public List<KeyValuePair<Interval, TValue>> GetIntervalsStartingAt(int arg)
        {
            return IntervalNode.GetIntervalsStartingAt(this.root, arg);
        }

        /// <summary>
        /// Returns intervals in ascending order
        /// </summary>
        public IEnumerable<Interval> Intervals
        {
            get
            {
                if (this.root != null)
                {
                    // Steps through nodes by ascending Start with Successor; within each node the
                    // Range entries come by ascending End and the primary, the longest, comes
                    // last.
                    for (var min = IntervalNode.FindMin(this.root); min != null; min = min.Successor())
                    {
                        if (min.Range != null && min.Range.Count > 0)
                            foreach (var val in min.GetRangeReverse())
                            {
                                yield return val.Key;
                            }

                        yield return min.Interval;
                    }
                }
            }
        }

        /// <summary>
        /// Returns intervals values in ascending order
        /// </summary>
        public IEnumerable<TValue> Values
        {
            get
            {
                if (this.root != null)
                {
                    // Same ordering as Intervals, yielding only the values.
                    for (var min = IntervalNode.FindMin(this.root); min != null; min = min.Successor())
                    {
                        if (min.Range != null && min.Range.Count > 0)
                            foreach (var val in min.GetRangeReverse())
                            {
                                yield return val.Value;
                            }

                        yield return min.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Returns interval value pairs in ascending order
        /// </summary>
        public IEnumerable<KeyValuePair<Interval, TValue>> IntervalValuePairs
        {
            get
            {
                if (this.root != null)
                {
                    // Same ordering as Intervals, yielding each interval with its value.
                    for (var min = IntervalNode.FindMin(this.root); min != null; min = min.Successor())
                    {
                        if (min.Range != null && min.Range.Count > 0)
                            foreach (var val in min.GetRangeReverse())
                            {
                                yield return val;
                            }

                        yield return new KeyValuePair<Interval, TValue>(min.Interval, min.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Exact lookup by Start and End; for a shared End the oldest value stored under it is
        /// returned.
        /// </summary>
        public bool TryGetInterval(Interval data, out TValue value)
        {
            return TryGetIntervalImpl(this.root, data, out value);
        }

        /// <summary>
        /// Releasing the root drops every node at once.
        /// </summary>
        public void Clear()
        {
            this.root = null;
            this.count = 0;
        }

        public void Print()
        {
            // Writes each node in ascending Start order, indented two spaces per depth, as its
            // interval, a dot and Max, followed by its Range intervals after an ellipsis.
            this.Visit((node, level) =>
            {
                Console.Write(new string(' ', 2 * level));
                Console.Write(string.Format("{0}.{1}", node.Interval.ToString(), node.Max));

                if (node.Range != null)
                {
                    Console.Write(" ... ");
                    foreach (var rangePair in node.GetRange())
                    {
                        Console.Write(string.Format("{0}  ", rangePair.Key));
                    }
                }

                Console.WriteLine();
            });
        }

        /// <summary>
        /// Descends by Start. At the matching node an equal End returns the primary value;
        /// otherwise Range is searched with IndexOfKey. A missing Start, or a different End with no
        /// Range, gives default(TValue) and false.
        /// </summary>
        private bool TryGetIntervalImpl(IntervalNode subtree, Interval data, out TValue value)
        {
            if (subtree == null)
            {
                value = default(TValue);
                return false;
            }

            if (data.Start < subtree.Interval.Start)
            {
                return TryGetIntervalImpl(subtree.Left, data, out value);
            }
            else
            {
                if (data.Start > subtree.Interval.Start)
                {
                    return TryGetIntervalImpl(subtree.Right, data, out value);
                }
                else
                {
                    if (data.End == subtree.Interval.End)
                    {
                        value = subtree.Value;
                        return true;
                    }
                    else
                    {
                        if (subtree.Range != null)
                        {
                            var index = subtree.Range.IndexOfKey(data.End);

                            if (index >= 0)
                            {
                                value = subtree.Range.Values[index].FirstOrDefault();
                                return true;
                            }
                            else
                            {
                                value = default(TValue);
                                return false;
                            }
                        }
                    }
                }
            }

            value = default(TValue);
            return false;
        }

        /// <summary>
        /// Starts the in-order walk at depth 0 and does nothing for an empty tree.
        /// </summary>
        private void Visit(VisitNodeHandler<IntervalNode> visitor)
        {
            var node = this.root;

            if (node != null)
                node.Visit(visitor, 0);
        }
    }
}
