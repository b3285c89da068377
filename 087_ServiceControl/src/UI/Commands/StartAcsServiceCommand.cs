/*
 * Starts the service through the inherited ServiceCommands under ServiceCommandsLock. On Success
 * it waits, still holding the lock, until the IAcsServiceStatus reports Running. Any other result
 * leaves the using block, which releases the lock, and the start error is then shown in a message
 * box dispatched to the UI thread with the configured application title.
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
    public class StartAcsServiceCommand : StartServiceCommand
    {
        private readonly IAcsServiceStatus serviceStatus;

        public StartAcsServiceCommand(
            IAcsServiceCommands serviceCommands,
            IAcsServiceStatus serviceStatus,
            IServiceControlConfiguration serviceControlConfiguration,
            IDispatcherService dispatcherService,
            IViewService viewService)
            : base(serviceCommands, serviceStatus, serviceControlConfiguration, dispatcherService, viewService)
        {
            this.serviceStatus = serviceStatus;
        }

        /// <summary>
        /// This override takes no command parameter.
        /// </summary>
        protected override async Task ExecuteInternalAsync()
        {
            Log.Info("ControlEvent - Start ACS service");
            using (await ServiceCommandsLock.BeginAsync())
            {
                var result = await ServiceCommands.StartAsync();
                if (result == ServiceCommandResult.Success)
                {
                    // The lock stays held until the service is Running, so other locked commands
                    // cannot start before the service is up.
                    await this.serviceStatus.WaitForStatusAsync(System.ServiceProcess.ServiceControllerStatus.Running);
                    return;
                }
            }

            // Reached only when StartAsync did not return Success.
            await this.DispatcherService.DispatchOnUIThreadAsync(() =>
                this.ViewService.ShowMessageBox(
                    Application.Current.MainWindow,
                    Resources.Start_Error,
                    ServiceControlConfiguration.ApplicationTitle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error));
        }
    }
}
