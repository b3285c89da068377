using System.Drawing;
using System.Windows;
using Telvonex.UI.Mvvm;

namespace Client.Common.UI.UIHelpers.Private
{
    /// <summary>
    /// Shows windows filling a given screen. Screen bounds are in device pixels and WPF uses
    /// device-independent units, so each value is divided by the DPI scale.
    /// </summary>
    public class MonitorViewService : IMonitorViewService
    {
        private readonly IDpiService dpiService;

        public MonitorViewService(IDpiService dpiService)
        {
            this.dpiService = dpiService;
        }

        public T Show<T>(IWindowViewModelBase model, Screen screen)
            where T : Window, new()
        {
            var window = new T { DataContext = model };

            if (model is ViewModelBase viewModelBase)
            {
                viewModelBase.View = new ElementView(window);
                window.Loaded += (s, e) => viewModelBase.OnLoaded();
                window.Closed += (s, e) => viewModelBase.OnUnloaded();
            }

            Show(window, screen);
            return window;
        }

        public void Show<T>(T window, Screen screen)
            where T : Window, new()
        {
            SetWindowBounds(window, screen.Bounds);
            window.Show();
        }

        private void SetWindowBounds(Window window, Rectangle bounds)
        {
            var dpi = dpiService.GetDpi();
            window.Left = bounds.Left / dpi.Width;
            window.Top = bounds.Top / dpi.Height;
            window.Width = bounds.Width / dpi.Width;
            window.Height = bounds.Height / dpi.Height;
        }
    }
}
