using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Telvonex.UI.Mvvm
{
    /// <summary>
    /// A collection of selectable items that tells when the selection of its items changes.
    /// </summary>
    public class SelectableCollection<T> : ObservableCollection<T> where T : ISelectable
    {
        public event EventHandler SelectionChanged;

        public IReadOnlyList<T> SelectedItems => this.Where(item => item.IsSelected).ToList();

        public void AddRange(IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                Add(item);
            }
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            Attach(item);
        }

        protected override void SetItem(int index, T item)
        {
            Detach(this[index]);
            base.SetItem(index, item);
            Attach(item);
        }

        protected override void RemoveItem(int index)
        {
            T item = this[index];
            bool wasSelected = item.IsSelected;
            Detach(item);
            base.RemoveItem(index);
            if (wasSelected)
            {
                SelectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        protected override void ClearItems()
        {
            bool anySelected = this.Any(item => item.IsSelected);
            foreach (T item in this)
            {
                Detach(item);
            }

            base.ClearItems();
            if (anySelected)
            {
                SelectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private void Attach(T item)
        {
            if (item is INotifyPropertyChanged notifier)
            {
                notifier.PropertyChanged += OnItemPropertyChanged;
            }
        }

        private void Detach(T item)
        {
            if (item is INotifyPropertyChanged notifier)
            {
                notifier.PropertyChanged -= OnItemPropertyChanged;
            }
        }

        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == nameof(ISelectable.IsSelected))
            {
                SelectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
