/*
 * Keeps distinct ints in the order they were added: a HashSet answers membership, a List records
 * the order, and Add writes to the list only when the set accepts the value, so the two stay in
 * step.
 */
using System.Collections;
using System.Collections.Generic;

namespace Telerik.JustCode.CommonLanguageModel.Collections
{
    /// <summary>
    /// A set of ints (for example source ids), enumerated in the order they were added.
    /// </summary>
    public class SetOfInt : IEnumerable<int>
    {
        private readonly HashSet<int> members = new HashSet<int>();
        private readonly List<int> order = new List<int>();

        public int Count
        {
            get { return this.order.Count; }
        }

        public bool Add(int value)
        {
            // A duplicate returns false without touching the list, so Count counts only distinct
            // values.
            if (!this.members.Add(value))
            {
                return false;
            }

            this.order.Add(value);
            return true;
        }

        public IEnumerator<int> GetEnumerator()
        {
            return this.order.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
