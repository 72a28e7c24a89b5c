using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace JalneTia
{
    /// <summary>
    /// A list that views can observe.
    /// </summary>
    public interface IObservableList<T> : IList<T>, INotifyCollectionChanged, INotifyPropertyChanged
    {
    }

    /// <summary>
    /// An ObservableCollection that takes many items at once and then tells its observers once
    /// (a Reset) instead of once per item.
    /// </summary>
    public class FastObservableCollection<T> : ObservableCollection<T>, IObservableList<T>
    {
        public FastObservableCollection()
        {
        }

        public FastObservableCollection(IEnumerable<T> items) : base(items)
        {
        }

        public void AddRange(IEnumerable<T> items)
        {
            ChangeAll(() =>
            {
                foreach (var item in items)
                    Items.Add(item);
            });
        }

        public void RemoveRange(IEnumerable<T> items)
        {
            ChangeAll(() =>
            {
                foreach (var item in items.ToList())
                    Items.Remove(item);
            });
        }

        /// <summary>
        /// Replaces the whole content with the given items.
        /// </summary>
        public void Fill(IEnumerable<T> items)
        {
            var newItems = items?.ToList() ?? new List<T>();
            ChangeAll(() =>
            {
                Items.Clear();
                foreach (var item in newItems)
                    Items.Add(item);
            });
        }

        private void ChangeAll(Action change)
        {
            CheckReentrancy();
            change();
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
