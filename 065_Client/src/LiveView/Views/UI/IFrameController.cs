/*
 * Back-and-forward navigation controller that exposes bindable commands plus direct methods, each
 * move paired with a check of whether it is possible.
 */
using System.Windows.Input;

namespace Client.LiveView.Views.UI
{
    public interface IFrameController
    {
        ICommand GoBackCommand { get; }
        ICommand GoForwardCommand { get; }
        ICommand NavigateCommand { get; }

        bool CanGoBack();
        void GoBack();
        bool CanGoForward();
        void GoForward();
    }
}
