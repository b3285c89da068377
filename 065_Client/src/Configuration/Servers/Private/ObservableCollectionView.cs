/*
 * A ListCollectionView that refreshes whenever a property of an item changes, not only when the
 * list itself changes. Items that implement INotifyPropertyChanged get HandleItemPropertyChanged
 * attached at construction, for every source item after a Reset, and when they are added. Each
 * notification calls Refresh, which rebuilds the whole view.
 */
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Data;

namespace Client.Configuration.Servers.Private
{
    internal class ObservableCollectionView : ListCollectionView
    {
        public ObservableCollectionView(IList sourceCollection)
            : base(sourceCollection)
        {
            foreach (var item in sourceCollection)
            {
                if (item is INotifyPropertyChanged notifyPropertyChanged)
                {
                    notifyPropertyChanged.PropertyChanged += HandleItemPropertyChanged;
                }
            }
        }

        protected override void ProcessCollectionChanged(NotifyCollectionChangedEventArgs args)
        {
            // A Reset event carries no item list, so the whole source collection is walked
            // instead.
            if (args.Action == NotifyCollectionChangedAction.Reset)
            {
                foreach (var item in SourceCollection)
                {
                    if (item is INotifyPropertyChanged notifyPropertyChanged)
                    {
                        notifyPropertyChanged.PropertyChanged += HandleItemPropertyChanged;
                    }
                }
            }
            else if (args.NewItems != null)
            {
                foreach (var item in args.NewItems)
                {
                    if (item is INotifyPropertyChanged notifyPropertyChanged)
                    {
                        notifyPropertyChanged.PropertyChanged += HandleItemPropertyChanged;
                    }
                }
            }

            // Handlers are attached before the base class processes the change, so new items are
            // already watched when the view updates.
            base.ProcessCollectionChanged(args);
        }

        private void HandleItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Refresh();
        }
    }
}
