using System.Windows;
using System.Windows.Input;
using Client.LiveView.Views.MapItems;

namespace Client.LiveView.Views.UI
{
    /// <summary>
    /// The view frame templates. A map item's NavigateCommand takes the click's mouse arguments (one click: hotspot,
    /// two: navigate).
    /// </summary>
    public partial class ViewFrameTemplates
    {
        private void MapItem_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ((MapItemViewModelBase)((FrameworkElement)sender).DataContext).NavigateCommand.Execute(e);
        }
    }
}
