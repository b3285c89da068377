/*
 * Base for start commands. They are enabled only while the service is Stopped and no command is in
 * progress, and Execute launches the subclass's async work without awaiting it.
 */
namespace ServiceControl.UI.Commands
{
    using System.ServiceProcess;
    using System.Threading.Tasks;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.UIDispatcher;
    using Data;
    using Telvonex.Core.Threading.CrashOnFaulted;
    using global::ServiceControl.Process;

    public abstract class StartServiceCommand : ServiceOperationCommand
    {
        protected abstract Task ExecuteInternalAsync();

        protected StartServiceCommand(IServiceCommands serviceCommands, IServiceStatus serviceStatus, IServiceControlConfiguration serviceControlConfiguration, IDispatcherService dispatcherService, IViewService viewService)
            : base(serviceCommands, serviceStatus, serviceControlConfiguration, dispatcherService, viewService)
        {
        }

        public override bool CanExecute(object parameter)
        {
            // Pending states such as StartPending are not Stopped, so the command stays disabled
            // until the service settles.
            return ServiceStatus.CurrentStatus == ServiceControllerStatus.Stopped && !ServiceCommands.IsCommandInProgress;
        }

        public override void Execute(object parameter)
        {
            // Execute cannot await, so the returned task is handed to CrashOnFaulted for its fault
            // handling.
            ExecuteInternalAsync().CrashOnFaulted();
        }
    }
}
