/*
 * Shows a window on a given screen. It either creates a new T for a view model or places an
 * existing window instance.
 */
using System.Windows;
using Telvonex.UI.Mvvm;

namespace Client.Common.UI.UIHelpers
{
    public interface IMonitorViewService
    {
        T Show<T>(IWindowViewModelBase model, Screen screen)
            where T : Window, new();

        void Show<T>(T window, Screen screen)
            where T : Window, new();
    }
}
