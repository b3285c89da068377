/*
 * Turns a double left click or a released Return key on the attached element into the view model's
 * OnDoubleClick, so both gestures raise the same DoubleClick event. A click sends the single item
 * under the pointer, while Return sends every multi-selected item below InternalRootItem.
 */
using Telvonex.UI.Mvvm;
using Client.Common.UI.UIHelpers;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace Client.Views.Navigation.Tree.Views.Behaviors
{
    public class DoubleClickBehavior : BehaviorBase<FrameworkElement>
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
            if (e.Key == Key.Return
                && AssociatedObject?.DataContext is ViewNavigationViewModel viewModel
                && viewModel.InternalRootItem != null)
            {
                viewModel.OnDoubleClick(viewModel.InternalRootItem.GetMultiSelectedDescendents());
            }
        }

        private void OnPreviewKeyDown(object sender, MouseButtonEventArgs e)
        {
            // ClickCount is 2 only on the second press of a double click, so single presses and
            // any third press go through untouched.
            if (e.ClickCount != 2)
            {
                return;
            }

            var itemViewModel = DataBindingHelper.FindDataContextParent<ViewItemModel>((DependencyObject)e.OriginalSource);
            (AssociatedObject?.DataContext as ViewNavigationViewModel)?.OnDoubleClick(new List<ViewItemModel> { itemViewModel });
        }
    }
}
