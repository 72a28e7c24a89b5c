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
        private bool _notificationSuspended;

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

        /// <summary>
        /// Adds the items the collection does not hold yet, each once.
        /// </summary>
        public void AddRangeIfNotExists(IEnumerable<T> items)
        {
            AddRange(items.Distinct().Where(item => !Contains(item)).ToList());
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

        /// <summary>
        /// Stops change notifications until ResumeCollectionChangeNotification; callers then raise
        /// one change with RaiseCollectionChanged.
        /// </summary>
        public void SuspendCollectionChangeNotification()
        {
            _notificationSuspended = true;
        }

        public void ResumeCollectionChangeNotification()
        {
            _notificationSuspended = false;
        }

        /// <summary>
        /// Tells observers that the whole content may have changed (a Reset).
        /// </summary>
        public void RaiseCollectionChanged()
        {
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (!_notificationSuspended)
                base.OnCollectionChanged(e);
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (!_notificationSuspended)
                base.OnPropertyChanged(e);
        }

        private void ChangeAll(Action change)
        {
            CheckReentrancy();
            change();
            RaiseCollectionChanged();
        }
    }
}
