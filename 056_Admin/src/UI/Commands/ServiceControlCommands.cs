/*
 * WPF commands for the admin window: saving settings through the service commands, opening one
 * reusable service-control dialog, starting the system report tool, and restarting the service.
 * Each command forwards CanExecuteChanged to CommandManager.RequerySuggested, and the restart
 * command also forwards it to service status changes. Save and restart run through
 * IServiceCommands and finish in callbacks that receive a ServiceProcessEventArgs. Save reports
 * the outcome to an optional caller action. Restart shows an error box on the UI thread only when
 * the restart did not succeed.
 */
namespace Admin.UI.Commands
{
    using System;
    using System.ServiceProcess;
    using System.Windows;
    using System.Windows.Input;

    using Admin.Data;
    using Admin.Process;
    using Admin.Properties;

    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.UIDispatcher;

    /// <summary>
    /// Carries a nullable flag, so a result can be true, false or absent.
    /// </summary>
    internal class ExecutedEventArgs : EventArgs
    {
        internal ExecutedEventArgs(bool? successful)
        {
            WasSuccessful = successful;
        }

        internal bool? WasSuccessful { get; private set; }
    }

    /// <summary>
    /// The settings are read through delegates rather than stored values, so Execute saves whatever
    /// the view holds at the moment it runs.
    /// </summary>
    internal class SaveCommand : ICommand
    {
        private readonly Func<bool> canExecute;
        private readonly Func<ServerSettings> serverSettings;
        private readonly Func<WebServiceSettings> webServiceSettings;
        private readonly Func<bool> validate;
        private readonly Action<bool> executed;
        private readonly IServiceCommands serviceCommands;

        public SaveCommand(
            Func<bool> canExecute,
            Func<ServerSettings> serverSettings,
            Func<WebServiceSettings> webServiceSettings,
            Func<bool> validate,
            Action<bool> executed,
            IServiceCommands serviceCommands)
        {
            this.canExecute = canExecute;
            this.serverSettings = serverSettings;
            this.webServiceSettings = webServiceSettings;
            this.validate = validate;
            this.executed = executed;
            this.serviceCommands = serviceCommands;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            // The && short-circuits, so validate is not called at all while the caller's gate is
            // false.
            return canExecute() && validate();
        }

        public void Execute(object parameter)
        {
            // The call only starts the save; its outcome arrives later in SaveCallback.
            serviceCommands.Save(serverSettings(), webServiceSettings(), SaveCallback);
        }

        private void SaveCallback(object source, ServiceProcessEventArgs e)
        {
            // A missing process result, or a missing executed action, ends the callback silently,
            // so no listener is told anything in those cases.
            if (e.ProcessResult == null || executed == null)
            {
                return;
            }

            executed(e.ProcessResult.IsSuccessful);
        }
    }

    /// <summary>
    /// T must be a Window with a parameterless constructor. The dialog view model is created lazily
    /// and kept, so every execution works with the same dialog.
    /// </summary>
    internal class OpenServiceControlCommand<T> : ICommand
        where T : Window, new()
    {
        private readonly Func<IServiceControlDialogViewModel> createDialogViewModel;
        private readonly IViewService viewService;
        private IServiceControlDialogViewModel serviceControlDialogViewModel;

        public OpenServiceControlCommand(
            Func<IServiceControlDialogViewModel> createDialogViewModel,
            IViewService viewService)
        {
            Parameter.RequiresNotNull(createDialogViewModel);
            this.createDialogViewModel = createDialogViewModel;
            this.viewService = viewService;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            // The view model is created only on the first execution and reused afterwards.
            if (serviceControlDialogViewModel == null)
            {
                serviceControlDialogViewModel = createDialogViewModel();
            }

            // The window is shown only while its view model is not loaded; an already open dialog
            // is just activated and brought forward.
            if (!serviceControlDialogViewModel.IsLoaded)
            {
                viewService.Show<T>(serviceControlDialogViewModel);
            }

            viewService.Activate(serviceControlDialogViewModel);
        }
    }

    public class OpenSystemReportToolCommand : ICommand
    {
        private readonly Tools.IToolsProvider toolsProvider;

        public OpenSystemReportToolCommand(Tools.IToolsProvider toolsProvider)
        {
            this.toolsProvider = toolsProvider;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            Log.Info("ControlEvent - Start system report tool");

            // The tool starts with empty arguments and an empty completion callback, so its
            // outcome is never examined here.
            ServiceProcess.Start(toolsProvider.SystemReportToolName, string.Empty, (s, e) => { });
        }
    }

    public class RestartServiceCommand : ICommand
    {
        private readonly IServiceCommands serviceCommands;
        private readonly IServiceStatus serviceStatus;
        private readonly IAdminConfiguration adminConfiguration;
        private readonly IDispatcherService dispatcherService;
        private readonly IViewService viewService;

        public RestartServiceCommand(
            IServiceCommands serviceCommands,
            IServiceStatus serviceStatus,
            IAdminConfiguration adminConfiguration,
            IDispatcherService dispatcherService,
            IViewService viewService)
        {
            this.serviceCommands = serviceCommands;
            this.serviceStatus = serviceStatus;
            this.adminConfiguration = adminConfiguration;
            this.dispatcherService = dispatcherService;
            this.viewService = viewService;
        }

        public event EventHandler CanExecuteChanged
        {
            // Subscribing to StatusChanged as well makes the button refresh as soon as the service
            // status changes, not only after user input.
            add
            {
                CommandManager.RequerySuggested += value;
                serviceStatus.StatusChanged += value;
            }

            remove
            {
                CommandManager.RequerySuggested -= value;
                serviceStatus.StatusChanged -= value;
            }
        }

        public bool CanExecute(object parameter)
        {
            // Enabled only while the service reports Running; any other status, including stopped
            // or pending states, disables it.
            return serviceStatus.CurrentStatus == ServiceControllerStatus.Running;
        }

        public void Execute(object parameter)
        {
            Log.Info("ControlEvent - Restart server");

            serviceCommands.Restart(RestartServiceCallback);
        }

        internal void RestartServiceCallback(object sender, ServiceProcessEventArgs e)
        {
            // Only an explicit success returns quietly. A null result counts as a failure as well
            // and leads to the error box.
            if (e.ProcessResult != null && e.ProcessResult.IsSuccessful)
            {
                return;
            }

            // The message box is dispatched to the UI thread because it is a UI element owned by
            // the main window.
            dispatcherService.DispatchOnUIThread(
                () => viewService.ShowMessageBox(
                    Application.Current.MainWindow,
                    Resources.Restart_Error,
                    adminConfiguration.ApplicationTitle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error));
        }
    }
}
