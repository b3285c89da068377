/*
 * Turns a double left click, or a Return key release, on the attached element into a call to
 * ViewNavigationViewModel.OnDoubleClick, which is found through the element's DataContext. A
 * double click passes the ViewItemModel under the pointer. Return passes the model's SelectedItem.
 */
using System.Windows;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Client.Common.UI.UIHelpers;

namespace Client.Views.Navigation.Basic.Views.Behaviors
{
    public class DoubleClickBehavior: BehaviorBase<FrameworkElement>
    {
        protected override void Initialize()
        {
            base.Initialize();
            AssociatedObject.PreviewMouseLeftButtonDown += OnPreviewKeyDown;
            AssociatedObject.PreviewKeyUp += OnPreviewKeyUp;
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();
            AssociatedObject.PreviewMouseLeftButtonDown -= OnPreviewKeyDown;
            AssociatedObject.PreviewKeyUp -= OnPreviewKeyUp;
        }

        private void OnPreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Only Return counts, and only when the DataContext is a ViewNavigationViewModel;
            // otherwise the key is left alone.
            if (e.Key != Key.Return || !(AssociatedObject?.DataContext is ViewNavigationViewModel model))
            {
                return;
            }

            model.OnDoubleClick(new[] { model.SelectedItem});
        }

        private void OnPreviewKeyDown(object sender, MouseButtonEventArgs e)
        {
            // WPF counts rapid clicks in ClickCount, so the first click of a pair (count 1) is
            // ignored and only the second triggers.
            if (e.ClickCount != 2)
            {
                return;
            }

            // The clicked item is the ViewItemModel found by FindDataContextParent from the
            // element that was actually hit.
            var item = ((DependencyObject)e.OriginalSource).FindDataContextParent<ViewItemModel>();
            (AssociatedObject?.DataContext as ViewNavigationViewModel)?.OnDoubleClick(new[] {item});
        }
    }
}
