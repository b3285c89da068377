/*
 * Base for the restart commands. It enables them only when the service status is Running and no
 * service command is in progress. Execute starts the subclass's ExecuteInternalAsync with the
 * command parameter and passes its task to CrashOnFaulted instead of awaiting it. Re-query
 * notifications come from ServiceOperationCommand's CanExecuteChanged.
 */
using System.Threading.Tasks;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.UIDispatcher;
using Telvonex.UI.Mvvm;
using CA.Core.Processes;
using System.ServiceProcess;
using ServiceControl.Process;
using ServiceControl.Data;

namespace ServiceControl.UI.Commands
{
    public abstract class RestartServiceCommand : ServiceOperationCommand
    {
        #region Construction

        protected RestartServiceCommand(
            IServiceCommands serviceCommands,
            IServiceStatus serviceStatus,
            IServiceControlConfiguration serviceControlConfiguration,
            IDispatcherService dispatcherService,
            IViewService viewService)
            :base(serviceCommands, serviceStatus, serviceControlConfiguration, dispatcherService, viewService)
        {
        }
        #endregion

        #region ICommand Members
        public override bool CanExecute(object parameter)
        {
            // Both conditions are needed; a service in a pending or stopped state cannot be
            // restarted from here.
            return ServiceStatus.CurrentStatus == ServiceControllerStatus.Running && !ServiceCommands.IsCommandInProgress;
        }

        public override void Execute(object parameter)
        {
            this.ExecuteInternalAsync(parameter).CrashOnFaulted();
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Receives the command parameter unchanged; subclasses do the locking, waiting and error
        /// reporting.
        /// </summary>
        protected abstract Task ExecuteInternalAsync(object parameter);
        #endregion
    }
}
