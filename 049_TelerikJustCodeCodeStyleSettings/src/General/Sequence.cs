/*
 * Holds an ordered list of string items that subclasses fill, and answers membership checks and
 * lookups by zero-based position.
 */
using System;
using System.Collections.Generic;

namespace Telerik.JustCode.CodeStyleSettings.General
{
    public class Sequence
    {
        protected List<string> items = new List<string>();

        protected Sequence()
        {
        }

        public Sequence(IEnumerable<string> items)
        {
            this.items.AddRange(items);
        }

        public IEnumerable<string> Items
        {
            get { return this.items; }
        }

        public bool Contains(string itemName)
        {
            return this.items.Contains(itemName);
        }

        /// <summary>
        /// Returns null when id is at or past Count. With the five default access items, id 5 gives
        /// null.
        /// </summary>
        public string GetItemById(int id)
        {
            if (items.Count > id)
            {
                return items[id];
            }
            else
            {
                return null;
            }
        }
    }
}
