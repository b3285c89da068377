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
            if (target == null)
            {
                return;
            }

            foreach (var item in e.RemovedItems)
            {
                target.Remove(item);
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
