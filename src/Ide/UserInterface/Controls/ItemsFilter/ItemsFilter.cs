using System;

namespace Telerik.JustCode.UserInterface.Controls.ItemsFilter
{
    /// <summary>
    /// One filter the user can choose: its name and the test of an item against the filter text.
    /// </summary>
    public class ItemsFilter<T>
    {
        public ItemsFilter(string name, Func<string, T, bool> predicate)
        {
            this.Name = name;
            this.Predicate = predicate;
        }

        public string Name { get; private set; }

        public Func<string, T, bool> Predicate { get; private set; }

        public override string ToString()
        {
            return this.Name;
        }
    }
}
