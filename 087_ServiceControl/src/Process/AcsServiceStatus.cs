/*
 * Binds the shared status polling and upgrade event handling to one Windows service. Its name is
 * read from the product information settings each time the base class asks for it.
 */
using CA.Core.ApplicationSettings;
using ServiceControl.Components.StatusReceiving;
using ServiceControl.UI.ErrorMessageBox;
using Telvonex.Core.DependencyInjection;

namespace ServiceControl.Process
{
    [SingleInstance]
    public class AcsServiceStatus : ServiceStatus, IAcsServiceStatus
    {
        public AcsServiceStatus(IServerStatusEventReceiverService serverStatusEventReceiverService,
            Telvonex.UI.UIDispatcher.IDispatcherService dispatcherService, IErrorMessageService errorMessageService)
            : base(serverStatusEventReceiverService, dispatcherService, errorMessageService)
        {
        }

        protected override string ProductName
        {
            get { return SettingsService.Get<IProductInformation>().ProductName; }
        }
    }
}
