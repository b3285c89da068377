/*
 * Turns a left mouse double-click, or releasing Return, on the attached element into a call to the
 * camera navigation view model's OnDoubleClick. It does nothing unless the element's DataContext
 * is a CameraNavigationViewModel.
 */
namespace Client.Views.Navigation.Tree.Cameras.Behaviors
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using Telvonex.UI.Mvvm;
    using Client.Common.UI.UIHelpers;

    public class DoubleClickBehavior : BehaviorBase<FrameworkElement>
    {
        protected override void Initialize()
        {
            base.Initialize();
            this.AssociatedObject.PreviewMouseLeftButtonDown += this.OnPreviewKeyDown;
            this.AssociatedObject.PreviewKeyUp += this.OnPreviewKeyUp;
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();
            this.AssociatedObject.PreviewMouseLeftButtonDown -= this.OnPreviewKeyDown;
            this.AssociatedObject.PreviewKeyUp -= this.OnPreviewKeyUp;
        }

        private void OnPreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }

            var dataContext = this.AssociatedObject?.DataContext as CameraNavigationViewModel;

            if (dataContext == null)
            {
                return;
            }

            // Return passes every selected item; Cast is deferred, so a non-camera entry in
            // SelectedItems fails only when the receiver enumerates the items.
            dataContext.OnDoubleClick(dataContext.SelectedItems.Cast<CameraItemModel>());
        }

        /// <summary>
        /// Despite its name, this handles mouse button presses; only the second press of a sequence
        /// passes, and a third (ClickCount 3) is ignored.
        /// </summary>
        private void OnPreviewKeyDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount != 2)
            {
                return;
            }

            // The clicked camera comes from the data context of the nearest ancestor of the hit
            // element, not from the current selection.
            var item = DataBindingHelper.FindDataContextParent<CameraItemModel>((DependencyObject)e.OriginalSource);

            var dataContext = this.AssociatedObject?.DataContext as CameraNavigationViewModel;

            dataContext?.OnDoubleClick(new List<CameraItemModel>() { item });
        }
    }
}
