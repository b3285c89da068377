/*
 * A WPF command that opens the event configuration dialog for the currently selected server, owned
 * by the application's main window.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;

namespace Client.Configuration.GeneralTab.Private
{
    public class ExecuteEventConfigurationCommand : ICommand
    {
        readonly IServerSelectionService serverSelectionService;

        public ExecuteEventConfigurationCommand()
        {
            // The service is resolved once, at construction. The selected server id is read on
            // each Execute, so later selection changes take effect.
            this.serverSelectionService = ServiceLocator.Get<IServerSelectionService>();
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            AcsConfiguration.ShowEventConfigurationDialogAsync(System.Windows.Application.Current.MainWindow, serverSelectionService.SelectedServerId).FailOnFaulted();
        }

        public bool CanExecute(object parameter)
        {
            // The command is always enabled, and this class never raises CanExecuteChanged.
            return true;
        }
    }
}
