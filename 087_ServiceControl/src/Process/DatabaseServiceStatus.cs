/*
 * Binds the shared status polling and upgrade event handling to the database's Windows service.
 * Its name is read from the database information settings on each access, so every query targets
 * the configured service.
 */
using CA.Core.ApplicationSettings;
using ServiceControl.Components.StatusReceiving;
using ServiceControl.UI.ErrorMessageBox;
using Telvonex.Core.DependencyInjection;

namespace ServiceControl.Process
{
    [SingleInstance]
    public class DatabaseServiceStatus : ServiceStatus, IDatabaseServiceStatus
    {
        public DatabaseServiceStatus(IServerStatusEventReceiverService serverStatusEventReceiverService,
            Telvonex.UI.UIDispatcher.IDispatcherService dispatcherService, IErrorMessageService errorMessageService)
            : base(serverStatusEventReceiverService, dispatcherService, errorMessageService)
        {
        }

        protected override string ProductName
        {
            get { return SettingsService.Get<IDatabaseInformation>().DatabaseServiceName; }
        }
    }
}
