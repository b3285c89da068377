/*
 * Turns a view dropped onto one screen's drop area into a monitor navigation. The constructor
 * binds DropViewCommand to ViewDropped, which unpacks the DropCommandParameters built by
 * DropAreaWindow.OnDrop. It then asks the monitor service to show the dropped layout item on the
 * screen this view model was created for.
 */
using System.Windows.Input;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Client.Common.DragAndDrop;
using Client.Common.UI;
using Client.LiveView.Views.UI;
using Client.LiveView.WorkspaceLiveView.Monitor;

namespace Client.LiveView.WorkspaceLiveView.Private.Monitor
{
    public class DropAreaWindowViewModel : WindowViewModelBase
    {
        private readonly Screen screen;
        private readonly IMonitorService monitorService;
        public DropAreaWindowViewModel(Screen screen,
                                       IMonitorService monitorService)
        {
            this.screen = screen;
            this.monitorService = monitorService;

            DropViewCommand = new RelayCommand(ViewDropped);
        }

        public ICommand DropViewCommand { get; private set; }

        private void ViewDropped(object parameter)
        {
            var dropCommandParameters = (DropCommandParameters)parameter;
            var viewDropData = (ViewDropData)dropCommandParameters.DropSource;

            monitorService.Navigate(viewDropData.LayoutItem, screen);
        }
    }
}
