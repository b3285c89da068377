/*
 * Stops the database service. If the ACS service is not Stopped, the user is first asked to
 * confirm with the question about ACS stopping as well, and answering No ends the command before
 * any logging or locking. The stop itself runs under the service-command lock and waits for
 * Stopped. A failed stop shows an error box on the UI thread.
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

    public class StopDatabaseServiceCommand : StopServiceCommand
    {
        public StopDatabaseServiceCommand(IDatabaseServiceCommands databaseServiceCommands, IDatabaseServiceStatus databaseServiceStatus, IAcsServiceStatus acsServiceStatus, IServiceControlConfiguration serviceControlConfiguration, IDispatcherService dispatcherService, IViewService viewService)
            : base(databaseServiceCommands, databaseServiceStatus, serviceControlConfiguration, dispatcherService, viewService)
        {
            this.databaseServiceCommands = databaseServiceCommands;
            this.databaseServiceStatus = databaseServiceStatus;
            this.acsServiceStatus = acsServiceStatus;
        }

        protected override async Task ExecuteInternalAsync()
        {
            // Any ACS state other than Stopped, including pending states, triggers the question.
            if (acsServiceStatus.CurrentStatus != ServiceControllerStatus.Stopped)
            {
                // Shown directly without the dispatcher because this part runs synchronously on
                // the thread that called Execute, before the first await.
                var result = ViewService.ShowMessageBox(
                    Application.Current.MainWindow,
                    Resources.DatabaseService_WillStopAcsServiceAswellQuestion,
                    Resources.Menu_Stop,
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Question);

                // Only an explicit No cancels; every other result goes on with the stop.
                if (result == MessageBoxResult.No)
                {
                    return;
                }
            }

            Log.Info("ControlEvent - Stop database service");

            using (await ServiceCommandsLock.BeginAsync())
            {
                // databaseServiceCommands is the same object the base received as ServiceCommands,
                // kept here with its database-specific type.
                if (await databaseServiceCommands.StopAsync() == ServiceCommandResult.Success)
                {
                    await databaseServiceStatus.WaitForStatusAsync(ServiceControllerStatus.Stopped);
                    return;
                }
            }

            await ShowErrorBoxAsync();
        }

        /// <summary>
        /// Dispatched to the UI thread because it runs after awaits that may have resumed on
        /// another thread.
        /// </summary>
        private async Task ShowErrorBoxAsync()
        {
            await DispatcherService.DispatchOnUIThreadAsync(
                () =>
                {
                    ViewService.ShowMessageBox(Application.Current.MainWindow, Resources.Stop_Error, ServiceControlConfiguration.ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            );
        }

        private IDatabaseServiceCommands databaseServiceCommands;
        private IDatabaseServiceStatus databaseServiceStatus;
        private IAcsServiceStatus acsServiceStatus;
    }
}
