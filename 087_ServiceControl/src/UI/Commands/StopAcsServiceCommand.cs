/*
 * Stops the ACS service. The stop is issued, and the service is awaited until it reports Stopped,
 * while the service-command lock is held. If the stop result is anything other than Success, the
 * lock is released first and an error box is then shown on the UI thread.
 */
namespace ServiceControl.UI.Commands
{
    using System.ServiceProcess;
    using System.Threading.Tasks;
    using System.Windows;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.UIDispatcher;
    using Data;
    using global::ServiceControl.Process;
    using Properties;

    public class StopAcsServiceCommand : StopServiceCommand
    {
        public StopAcsServiceCommand(IAcsServiceCommands serviceCommands, IAcsServiceStatus serviceStatus, IServiceControlConfiguration serviceControlConfiguration, IDispatcherService dispatcherService, IViewService viewService)
            : base(serviceCommands, serviceStatus, serviceControlConfiguration, dispatcherService, viewService)
        {
            // Keeps the constructor's ACS-typed status so WaitForStatusAsync from that interface
            // can be called below.
            acsServiceStatus = serviceStatus;
        }

        protected override async Task ExecuteInternalAsync()
        {
            Log.Info("ControlEvent - Stop ACS service");

            using (await ServiceCommandsLock.BeginAsync())
            {
                if (await ServiceCommands.StopAsync() == ServiceCommandResult.Success)
                {
                    // Waiting inside the lock keeps other locked operations out until the service
                    // has actually stopped, not just until the request returned.
                    await acsServiceStatus.WaitForStatusAsync(ServiceControllerStatus.Stopped);
                    return;
                }
            }

            // Reached only on a failed stop. The box is dispatched to the UI thread because this
            // continuation may run elsewhere.
            await DispatcherService.DispatchOnUIThreadAsync(
                () =>
                {
                    ViewService.ShowMessageBox(Application.Current.MainWindow, Resources.Stop_Error, ServiceControlConfiguration.ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            );
        }

        private IAcsServiceStatus acsServiceStatus;
    }
}
