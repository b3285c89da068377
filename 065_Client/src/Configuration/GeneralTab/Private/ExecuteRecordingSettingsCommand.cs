/*
 * A WPF command that opens the recording settings for the currently selected server. It uses the
 * application's main window as owner and passes a view service through to the call.
 */
using System;
using System.Windows.Input;
using System.Windows;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.GeneralTab.Private
{
    public class ExecuteRecordingSettingsCommand : ICommand
    {
        readonly IServerSelectionService serverSelectionService;
        readonly IViewService viewService;

        public ExecuteRecordingSettingsCommand()
        {
            this.serverSelectionService = ServiceLocator.Get<IServerSelectionService>();
            // Both services are resolved once when the command is created. The main window and the
            // selected server id are read fresh on every Execute.
            this.viewService = ServiceLocator.Get<IViewService>();
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            // Execute cannot await the returned task, so it is handed to FailOnFaulted instead.
            AcsConfiguration.RecordingSettingsAsync(System.Windows.Application.Current.MainWindow, serverSelectionService.SelectedServerId, viewService).FailOnFaulted();
        }

        public bool CanExecute(object parameter)
        {
            // The command is always enabled, regardless of the parameter.
            return true;
        }
    }
}
