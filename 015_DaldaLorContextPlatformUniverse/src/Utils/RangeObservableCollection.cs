/*
 * Adds many items to an observable collection and raises one change notification instead of one
 * for each item.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace DaldaLor.ContextPlatform.Universe.Utils
{
    /// <summary>
    /// An ObservableCollection that adds a range of items with one Reset notification.
    /// </summary>
    public class RangeObservableCollection<T> : ObservableCollection<T>
    {
        public void AddRange(IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                // Adding through Items skips the CollectionChanged event that Add would raise for
                // each item.
                this.Items.Add(item);
            }
            this.OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            this.OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            // Reset makes bound views reread the whole collection. It is raised even when nothing
            // was added.
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
