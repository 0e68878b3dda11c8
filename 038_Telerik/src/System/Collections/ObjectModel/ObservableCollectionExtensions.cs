/*
 * Adds elements one at a time, so each one raises its own collection-changed notification, in
 * input order.
 */
namespace System.Collections.ObjectModel
{
    using Generic;

    public static class ObservableCollectionExtensions
    {
        public static void AddRange<T>(this ObservableCollection<T> collection, IEnumerable<T> elements)
        {
            foreach (var e in elements)
            {
                collection.Add(e);
            }
        }
    }
}
