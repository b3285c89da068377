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

        public static MessageBoxResult ShowMessageBox(this IViewService viewService, string messageBoxText, string caption,
            MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult)
        {
            return viewService.ShowMessageBox(null, messageBoxText, caption, button, icon, defaultResult);
        }

        /// <summary>
        /// actionText and cancelText name the buttons; the stock message box keeps its own button captions.
        /// </summary>
        public static MessageBoxResult ShowMessageBox(this IViewService viewService, string messageBoxText, string caption,
            MessageBoxButton button, MessageBoxImage icon, string actionText, string cancelText)
        {
            return viewService.ShowMessageBox(null, messageBoxText, caption, button, icon);
        }

        public static MessageBoxResult ShowMessageBox(this IViewService viewService, string messageBoxText, string caption,
            MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, string actionText, string cancelText)
        {
            return viewService.ShowMessageBox(null, messageBoxText, caption, button, icon, defaultResult);
        }

        public static MessageBoxResult ShowMessageBox(this IViewService viewService, object owner, string messageBoxText, string caption,
            MessageBoxButton button, MessageBoxImage icon, string actionText, string cancelText)
        {
            return viewService.ShowMessageBox(owner, messageBoxText, caption, button, icon);
        }

        public static MessageBoxResult ShowMessageBox(this IViewService viewService, object owner, string messageBoxText, string caption,
            MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, string actionText, string cancelText)
        {
            return viewService.ShowMessageBox(owner, messageBoxText, caption, button, icon, defaultResult);
        }
    }
}
