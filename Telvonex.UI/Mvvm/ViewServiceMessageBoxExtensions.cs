using System.Windows;

namespace Telvonex.UI.Mvvm
{
    public static class ViewServiceMessageBoxExtensions
    {
        /// <summary>
        /// A message box without an owner (shown over the active window).
        /// </summary>
        public static MessageBoxResult ShowMessageBox(this IViewService viewService, string messageBoxText, string caption,
            MessageBoxButton button = MessageBoxButton.OK, MessageBoxImage icon = MessageBoxImage.None)
        {
            return viewService.ShowMessageBox(null, messageBoxText, caption, button, icon);
        }
    }
}
