using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace Client.Common.UI.UIHelpers
{
    /// <summary>
    /// Hands a list box's (or list view's) selection to a view model's selection collection, which the view model's
    /// commands read (a list's selected items can't be bound): SelectedItemsSync.Target="{Binding SelectedItems}".
    /// </summary>
    public static class SelectedItemsSync
    {
        public static readonly DependencyProperty TargetProperty = DependencyProperty.RegisterAttached(
            "Target", typeof(IList), typeof(SelectedItemsSync), new PropertyMetadata(null, OnTargetChanged));

        public static IList GetTarget(DependencyObject element) => (IList)element.GetValue(TargetProperty);

        public static void SetTarget(DependencyObject element, IList value) => element.SetValue(TargetProperty, value);

        private static void OnTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ListBox listBox)
            {
                listBox.SelectionChanged -= OnSelectionChanged;
                if (e.NewValue != null)
                {
                    listBox.SelectionChanged += OnSelectionChanged;
                }
            }
        }

        private static void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var target = GetTarget((DependencyObject)sender);
            // SelectionChanged bubbles: a combo box in one of the list's rows is not the list's selection
            if (target == null || e.OriginalSource != sender)
            {
                return;
            }

            // Items the list no longer shows as selected go, also those the view model put there itself (a
            // preselection the list never showed), so the target holds what the user sees selected.
            var selectedItems = ((ListBox)sender).SelectedItems;
            for (var i = target.Count - 1; i >= 0; i--)
            {
                if (!selectedItems.Contains(target[i]))
                {
                    target.RemoveAt(i);
                }
            }

            foreach (var item in e.AddedItems)
            {
                if (!target.Contains(item))
                {
                    target.Add(item);
                }
            }

            System.Windows.Input.CommandManager.InvalidateRequerySuggested();
        }
    }
}
