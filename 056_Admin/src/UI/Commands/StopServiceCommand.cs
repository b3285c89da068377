/*
 * The stopping counterpart of the start command: it asks IServiceCommands to stop the server and
 * is enabled only while IServiceStatus reports Running. Re-evaluation is driven by
 * RequerySuggested and by the status object's StatusChanged. A callback checks the process result
 * and, on failure or a missing result, shows the stop error message on the UI thread.
 */
using System;
using System.ServiceProcess;
using System.Windows;
using System.Windows.Input;
using Admin.Data;
using Admin.Process;
using Admin.Properties;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;

namespace Admin.UI.Commands
{
    public class StopServiceCommand : ICommand
    {
        private readonly IServiceCommands serviceCommands;
        private readonly IServiceStatus serviceStatus;
        private readonly IAdminConfiguration adminConfiguration;
        private readonly IDispatcherService dispatcherService;
        private readonly IViewService viewService;

        public StopServiceCommand(IServiceCommands serviceCommands, IServiceStatus serviceStatus, IAdminConfiguration adminConfiguration, IDispatcherService dispatcherService, IViewService viewService)
        {
            this.serviceCommands = serviceCommands;
            this.serviceStatus = serviceStatus;
            this.adminConfiguration = adminConfiguration;
            this.dispatcherService = dispatcherService;
            this.viewService = viewService;
        }

        /// <summary>
        /// Adding or removing a handler touches both event sources together, so the command
        /// re-queries on either input or status changes.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
               add
               {
                    CommandManager.RequerySuggested += value;
                    this.serviceStatus.StatusChanged += value;
               }
               remove
               {
                    CommandManager.RequerySuggested -= value;
                    this.serviceStatus.StatusChanged -= value;
               }
        }

        public bool CanExecute(object parameter)
        {
            // Only Running enables the command. Starting, stopping and stopped states all leave it
            // disabled.
            return this.serviceStatus.CurrentStatus == ServiceControllerStatus.Running;
        }

        public void Execute(object parameter)
        {
            Log.Info("ControlEvent - Stop server");
            // The outcome is delivered later to StopServiceCallback, not returned from Execute.
            serviceCommands.Stop(this.StopServiceCallback);
        }

        private void StopServiceCallback(object sender, ServiceProcessEventArgs e)
        {
            // A null result counts as failure the same way an unsuccessful one does. A successful
            // stop is silent.
            if (e.ProcessResult == null || !e.ProcessResult.IsSuccessful)
            {
                // The error box is dispatched to the UI thread because the callback's invoking
                // thread is not fixed here.
                dispatcherService.DispatchOnUIThread(() => viewService.ShowMessageBox(Application.Current.MainWindow, Resources.Stop_Error,
                                                             adminConfiguration.ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Error));
            }
        }
    }
}
