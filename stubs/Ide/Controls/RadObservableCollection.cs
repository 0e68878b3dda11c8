/*
 * Stand-in for the observable collection of the maker's WPF control suite, which is not available
 * here: an observable collection that adds ranges and can hold back its change notifications, then
 * announces one reset.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Telerik.Windows.Data
{
    public class RadObservableCollection<T> : ObservableCollection<T>
    {
        private bool notificationsSuspended;

        public void AddRange(IEnumerable<T> items)
        {
            this.SuspendNotifications();
            foreach (T item in items)
            {
                this.Add(item);
            }

            this.ResumeNotifications();
        }

        public void SuspendNotifications()
        {
            this.notificationsSuspended = true;
        }

        public void ResumeNotifications()
        {
            this.notificationsSuspended = false;
            this.OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            this.OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (!this.notificationsSuspended)
            {
                base.OnCollectionChanged(e);
            }
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (!this.notificationsSuspended)
            {
                base.OnPropertyChanged(e);
            }
        }
    }
}
