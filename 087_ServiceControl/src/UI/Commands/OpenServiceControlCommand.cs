using System;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;

namespace ServiceControl.UI.Commands
{
    /// <summary>
    /// A command which opens the service control dialog.
    /// </summary>
    internal class OpenServiceControlCommand<T> : ICommand where T : Window, new()
    {
        /// <summary>
        /// A factory is kept so that the dialog view model is only created when the command is
        /// first run.
        /// </summary>
        private readonly Func<IServiceControlDialogViewModel> createDialogViewModel;
        private readonly IViewService viewService;

        /// <summary>
        /// This is cached after the first run, so repeated runs reuse one dialog rather than
        /// opening more.
        /// </summary>
        private IServiceControlDialogViewModel serviceControlDialogViewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="OpenServiceControlCommand{T}"/> class.
        /// </summary>
        /// <param name="createDialogViewModel">The create dialogue view model.</param>
        /// <param name="viewService">The view service used to show the dialog.</param>
        public OpenServiceControlCommand(Func<IServiceControlDialogViewModel> createDialogViewModel, IViewService viewService)
        {
            Parameter.RequiresNotNull(createDialogViewModel);

            this.createDialogViewModel = createDialogViewModel;
            // The view service is not checked for null here, unlike the factory.
            this.viewService = viewService;
        }

        /// <summary>
        /// Occurs when changes occur that affect whether or not the command should execute.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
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
        public bool CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Defines the method to be called when the command is invoked.
        /// </summary>
        /// <param name="parameter">Data used by the command.  
        /// If the command does not require data to be passed, this object can be set to null.
        /// </param>
        public void Execute(object parameter)
        {
            // The view model is created only once for the lifetime of this command.
            if (serviceControlDialogViewModel == null)
            {
                this.serviceControlDialogViewModel = this.createDialogViewModel.Invoke();
            }

            // The window is shown only when it is not already loaded, so a second run never opens
            // a duplicate window.
            if (serviceControlDialogViewModel.IsLoaded == false)
            {
                this.viewService.Show<T>(serviceControlDialogViewModel);
            }

            // Activating on every run brings an open dialog to the front rather than leaving it
            // behind other windows.
            this.viewService.Activate(serviceControlDialogViewModel);
        }
    }
}
