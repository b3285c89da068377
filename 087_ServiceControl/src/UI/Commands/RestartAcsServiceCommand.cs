/*
 * Restarts the service through the inherited ServiceCommands. It holds ServiceCommandsLock for the
 * restart and, on Success, while it waits for the IAcsServiceStatus to report Running. A
 * non-success result leaves the using block, which releases the lock, and the restart error is
 * then shown on the UI thread with the configured application title. Enabling and the
 * fire-and-forget start come from RestartServiceCommand.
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

namespace ServiceControl.UI.Commands
{
    public class RestartAcsServiceCommand : RestartServiceCommand
    {
        private readonly IAcsServiceStatus serviceStatus;

        public RestartAcsServiceCommand(
                    IAcsServiceCommands serviceCommands,
                    IAcsServiceStatus serviceStatus,
                    IServiceControlConfiguration serviceControlConfiguration,
                    IDispatcherService dispatcherService,
                    IViewService viewService)
            : base(serviceCommands, serviceStatus, serviceControlConfiguration, dispatcherService, viewService)
        {
            // The same instance the base holds as ServiceStatus, kept here with its
            // IAcsServiceStatus type.
            this.serviceStatus = serviceStatus;
        }

        /// <summary>
        /// The parameter is not read here.
        /// </summary>
        protected override async Task ExecuteInternalAsync(object parameter = null)
        {
            Log.Info("ControlEvent - Restart ACS service");
            using (await ServiceCommandsLock.BeginAsync())
            {
                var result = await ServiceCommands.RestartAsync();
                if (result == ServiceCommandResult.Success)
                {
                    await this.serviceStatus.WaitForStatusAsync(System.ServiceProcess.ServiceControllerStatus.Running);
                    return;
                }
            }

            // Reached only when RestartAsync did not return Success.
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
