/*
 * Base for stop commands. They are enabled only while the service is Running and no command is in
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

    public abstract class StopServiceCommand : ServiceOperationCommand
    {
        protected abstract Task ExecuteInternalAsync();

        protected StopServiceCommand(IServiceCommands serviceCommands, IServiceStatus serviceStatus, IServiceControlConfiguration serviceControlConfiguration, IDispatcherService dispatcherService, IViewService viewService)
            : base(serviceCommands, serviceStatus, serviceControlConfiguration, dispatcherService, viewService)
        {
        }

        public override bool CanExecute(object parameter)
        {
            // Pending states such as StopPending are not Running, so the command stays disabled
            // until the service settles.
            return ServiceStatus.CurrentStatus == ServiceControllerStatus.Running && !ServiceCommands.IsCommandInProgress;
        }

        public override void Execute(object parameter)
        {
            // Execute cannot await, so the returned task is handed to CrashOnFaulted for its fault
            // handling.
            ExecuteInternalAsync().CrashOnFaulted();
        }
    }
}
