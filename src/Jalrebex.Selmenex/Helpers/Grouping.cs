/*
 * An ObservableCollection carrying a grouping Key. The items are copied in by the base
 * constructor, and Key can only be set there.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Jalrebex.Selmenex.Helpers
{
    public class Grouping<TKey, T> : ObservableCollection<T>
    {
        public TKey Key { get; private set; }

        public Grouping(TKey key, IEnumerable<T> items) : base(items)
        {
            Key = key;
        }
    }
}
