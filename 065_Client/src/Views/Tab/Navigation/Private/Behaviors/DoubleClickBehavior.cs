/*
 * Turns Enter on the current selection, or a double click on an item, into a call to the
 * NavigationViewModel's OnDoubleClick.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;

using Telvonex.UI.Mvvm;

using Client.Common.UI.UIHelpers;

namespace Client.Views.Tab.Navigation.Private.Behaviors
{
    public class DoubleClickBehavior : BehaviorBase<FrameworkElement>
    {
        protected override void Initialize()
        {
            base.Initialize();
            AssociatedObject.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
            AssociatedObject.PreviewKeyDown += PreviewKeyDown;
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();
            AssociatedObject.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
            AssociatedObject.PreviewKeyDown -= PreviewKeyDown;
        }

        /// <summary>
        /// Enter passes every selected item. When nothing is selected, the key is left unhandled so
        /// other handlers still receive it.
        /// </summary>
        private void PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Enter || AssociatedObject?.DataContext is not NavigationViewModel viewModel)
                return;

            NavigationItem[] selectedItems = viewModel.SelectedItems.Cast<NavigationItem>().ToArray();
            if (!selectedItems.Any())
                return;

            e.Handled = true;
            viewModel.OnDoubleClick(selectedItems);
        }

        /// <summary>
        /// Only the clicked item is passed, found by walking up from the clicked element to the
        /// nearest NavigationItem DataContext, whatever the current selection is.
        /// </summary>
        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only the second click counts, so a single click is ignored and a third click does
            // not trigger it again.
            if (e.ClickCount != 2)
                return;

            NavigationItem navigationItem = DataBindingHelper.FindDataContextParent<NavigationItem>((DependencyObject)e.OriginalSource);
            if (navigationItem == null)
                return;

            (AssociatedObject?.DataContext as NavigationViewModel)?.OnDoubleClick(new[] { navigationItem });
        }
    }
}
