using System;
using System.Windows.Input;
using Telvonex.UI.UIDispatcher;
using Telvonex.UI.Mvvm;
using ServiceControl.Process;
using ServiceControl.Data;

namespace ServiceControl.UI.Commands
{
    /// <summary>
    /// Shared base for service commands that holds the dependencies and raises availability
    /// changes.
    /// </summary>
    public abstract class ServiceOperationCommand : ICommand
    {
        protected ServiceOperationCommand(
            IServiceCommands serviceCommands,
            IServiceStatus serviceStatus,
            IServiceControlConfiguration serviceControlConfiguration,
            IDispatcherService dispatcherService,
            IViewService viewService)
        {
            this.ServiceCommands = serviceCommands;
            this.ServiceStatus = serviceStatus;
            this.ServiceControlConfiguration = serviceControlConfiguration;
            this.DispatcherService = dispatcherService;
            this.ViewService = viewService;
        }

        #region Properties
        protected IServiceCommands ServiceCommands { get; }

        protected IServiceStatus ServiceStatus { get; }

        protected IServiceControlConfiguration ServiceControlConfiguration { get; }

        protected IDispatcherService DispatcherService { get; }

        protected IViewService ViewService { get; }
        #endregion

        #region ICommand Members
            /// <summary>
        /// Occurs when changes occur that affect whether or not the command should execute.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // Handlers are also attached to status and command-in-progress changes, so buttons
            // update when the service changes state without any user input.
            add
            {
                CommandManager.RequerySuggested += value;
                ServiceStatus.StatusChanged += value;
                ServiceCommands.IsCommandInProgressChanged += value;
            }
            // Removal must mirror the three subscriptions made in add, or the handler stays
            // attached to the service objects.
            remove
            {
                CommandManager.RequerySuggested -= value;
                ServiceStatus.StatusChanged -= value;
                ServiceCommands.IsCommandInProgressChanged -= value;
            }
        }

        /// <summary>
        /// Defines the method that determines whether the command can execute in its current state.
        /// </summary>
        /// <param name="parameter">Data used by the command.  
        /// If the command does not require data to be passed, this object can be set to null.
        /// </param>
        /// <returns>
        /// true if this command can be executed; otherwise, false.
        /// </returns>
        public abstract bool CanExecute(object parameter);

        /// <summary>
        /// Defines the method to be called when the command is invoked.
        /// </summary>
        /// <param name="parameter">Data used by the command.  
        /// If the command does not require data to be passed, this object can be set to null.
        /// </param>
        public abstract void Execute(object parameter);
        #endregion
    }
}
