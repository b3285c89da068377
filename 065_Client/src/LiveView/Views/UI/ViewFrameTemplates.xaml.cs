using System.Windows;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Client.LiveView.Views.MapItems;

namespace Client.LiveView.Views.UI
{
    /// <summary>
    /// The view frame templates. A map item's NavigateCommand takes the click's mouse arguments (one click: hotspot,
    /// two: navigate).
    /// </summary>
    public partial class ViewFrameTemplates
    {
        // A view frame view model switches its element off when it unloads (ViewFrameViewModel.OnUnloaded), so each
        // frame switches it on again when it loads, as CameraViewFrameControl does.
        private void ViewFrame_Loaded(object sender, RoutedEventArgs e)
        {
            ViewServiceBehaviors.SetIsConnectedToViewModel((DependencyObject)sender, true);
        }

        private void MapItem_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ((MapItemViewModelBase)((FrameworkElement)sender).DataContext).NavigateCommand.Execute(e);
        }
    }
}
