/*
 * Restarts the database service, first warning that the other service will stop too. The Yes/No
 * question is skipped when the command parameter is a boxed true, or when the IAcsServiceStatus is
 * already Stopped or StopPending. The restart runs under ServiceCommandsLock. On Success the
 * database status is set to StopPending before waiting for Running. Any other result shows the
 * restart error on the UI thread.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.Core.Threading;
using Telvonex.Core.Logging;
using Telvonex.UI.UIDispatcher;
using Telvonex.UI.Mvvm;
using CA.Core.Processes;
using ServiceControl.Process;
using ServiceControl.Data;
using ServiceControl.Properties;
using System.ServiceProcess;

namespace ServiceControl.UI.Commands
{
    public class RestartDatabaseServiceCommand : RestartServiceCommand
    {
        private readonly IDatabaseServiceStatus serviceStatus;
        private readonly IAcsServiceStatus acsServiceStatus;

        public RestartDatabaseServiceCommand(
            IDatabaseServiceCommands databaseServiceCommands,
            IDatabaseServiceStatus databaseServiceStatus,
            IAcsServiceStatus acsServiceStatus,
            IServiceControlConfiguration serviceControlConfiguration,
            IDispatcherService dispatcherService,
            IViewService viewService)
            : base(databaseServiceCommands, databaseServiceStatus, serviceControlConfiguration, dispatcherService, viewService)
        {
            this.serviceStatus = databaseServiceStatus;
            this.acsServiceStatus = acsServiceStatus;
        }

        protected override async Task ExecuteInternalAsync(object parameter)
        {
            Log.Info("ControlEvent - Restart database service");

            // The "as bool?" cast gives null for a null or non-bool parameter, so only an explicit
            // true skips the question. For example, the string "true" still asks.
            var fromAcsRestart = parameter as bool?;
            var isAcsStopped = acsServiceStatus.CurrentStatus == ServiceControllerStatus.Stopped ||
                               acsServiceStatus.CurrentStatus == ServiceControllerStatus.StopPending;

            // Only an explicit No cancels; Yes, or any other result, goes on to the restart.
            if (fromAcsRestart != true && !isAcsStopped &&
                ViewService.ShowMessageBox(
                Application.Current.MainWindow,
                Resources.DatabaseService_WillStopAcsServiceAswellQuestion,
                Resources.Menu_Stop,
                MessageBoxButton.YesNo,
                MessageBoxImage.Question) == MessageBoxResult.No) return;

            using (await ServiceCommandsLock.BeginAsync())
            {
                var result = await ServiceCommands.RestartAsync();
                if (result == ServiceCommandResult.Success)
                {
                    // Forcing StopPending makes the base CanExecute, which needs Running, return
                    // false until the status reaches Running again.
                    serviceStatus.CurrentStatus = ServiceControllerStatus.StopPending;
                    await serviceStatus.WaitForStatusAsync(System.ServiceProcess.ServiceControllerStatus.Running);
                    return;
                }
            }

            // Reached for every non-success result, after the lock has been released.
            await ShowRestartErrorAsync();
        }

        private async Task ShowRestartErrorAsync()
        {
            await this.DispatcherService.DispatchOnUIThreadAsync(() =>
                this.ViewService.ShowMessageBox(
                    Application.Current.MainWindow,
                    Resources.Restart_Error,
                    ServiceControlConfiguration.ApplicationTitle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error));
        }
    }
}
