/*
 * Starts the database service. The start is issued, and the service is awaited until it reports
 * Running, while the service-command lock is held. If the start result is anything other than
 * Success, the lock is released first and an error box is then shown on the UI thread.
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

    public class StartDatabaseServiceCommand : StartServiceCommand
    {
        public StartDatabaseServiceCommand(IDatabaseServiceCommands serviceCommands, IDatabaseServiceStatus databaseServiceStatus, IServiceControlConfiguration serviceControlConfiguration, IDispatcherService dispatcherService, IViewService viewService)
            : base(serviceCommands, databaseServiceStatus, serviceControlConfiguration, dispatcherService, viewService)
        {
            this.databaseServiceStatus = databaseServiceStatus;
        }

        protected override async Task ExecuteInternalAsync()
        {
            Log.Info("ControlEvent - Start database service");

            // The lock is held until Running is reached, so another operation taking this lock
            // cannot interleave with the transition.
            using (await ServiceCommandsLock.BeginAsync())
            {
                if (await ServiceCommands.StartAsync() == ServiceCommandResult.Success)
                {
                    await databaseServiceStatus.WaitForStatusAsync(ServiceControllerStatus.Running);
                    return;
                }
            }

            // Reached only when the start did not succeed. The message box is dispatched because
            // the continuation after the awaits may not be on the UI thread.
            await DispatcherService.DispatchOnUIThreadAsync(
                () =>
                {
                    ViewService.ShowMessageBox(Application.Current.MainWindow, Resources.Start_Error, ServiceControlConfiguration.ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            );
        }

        private IDatabaseServiceStatus databaseServiceStatus;
    }
}
