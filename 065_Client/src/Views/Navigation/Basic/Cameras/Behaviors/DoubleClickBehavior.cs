/*
 * Turns a left-button double click, or an Enter key release, on the attached element into a call
 * to CameraNavigationViewModel.OnDoubleClick with a one-item list. Handlers are attached in
 * Initialize and detached in Uninitialize. The mouse path passes the camera item under the
 * pointer, while the key path passes the view model's SelectedCamera.
 */
namespace Client.Views.Navigation.Basic.Cameras.Behaviors
{
  using System.Collections.Generic;
  using System.Windows;
  using System.Windows.Input;

  using Client.Common.UI.UIHelpers;

  using Telvonex.UI.Mvvm;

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
      // Any other key, or a data context that is not a CameraNavigationViewModel, is ignored.
      if (e.Key != Key.Enter || !(this.AssociatedObject?.DataContext is CameraNavigationViewModel vm))
      {
        return;
      }

      vm.OnDoubleClick(new List<CameraItemModel> { vm.SelectedCamera });
    }

    private void OnPreviewKeyDown(object sender, MouseButtonEventArgs e)
    {
      // ClickCount is 2 only on the second press of a double click, so single and triple clicks do
      // nothing here.
      if (e.ClickCount != 2)
      {
        return;
      }

      // Walks up from the element actually clicked to the nearest CameraItemModel data context.
      var dataItem = DataBindingHelper.FindDataContextParent<CameraItemModel>((DependencyObject)e.OriginalSource);

      var vm = this.AssociatedObject?.DataContext as CameraNavigationViewModel;
      vm?.OnDoubleClick(new List<CameraItemModel> { dataItem });
    }
  }
}
