/*
 * A WPF command that asks IServiceCommands to start the server. It is enabled only while
 * IServiceStatus reports Stopped. Its CanExecuteChanged is fed both by WPF's RequerySuggested and
 * by the status object's StatusChanged, so the button refreshes when the service changes state.
 * The outcome comes back through a callback, and a failed or missing result shows an error message
 * box on the UI thread.
 */
using System;
using System.ServiceProcess;
using System.Windows;
using System.Windows.Input;
using Admin.Data;
using Admin.Process;
using Admin.Properties;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;

namespace Admin.UI.Commands
{
    public class StartServiceCommand : ICommand
    {
        private readonly IServiceCommands serviceCommands;
        private readonly IServiceStatus serviceStatus;
        private readonly IAdminConfiguration adminConfiguration;
        private readonly IDispatcherService dispatcherService;
        private readonly IViewService viewService;

        public StartServiceCommand(IServiceCommands serviceCommands, IServiceStatus serviceStatus, IAdminConfiguration adminConfiguration, IDispatcherService dispatcherService, IViewService viewService)
        {
            this.serviceCommands = serviceCommands;
            this.serviceStatus = serviceStatus;
            this.adminConfiguration = adminConfiguration;
            this.dispatcherService = dispatcherService;
            this.viewService = viewService;
        }

        /// <summary>
        /// Each subscriber is attached to both sources, and removal detaches it from both, so
        /// bindings stay symmetric.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
               add
               {
                    CommandManager.RequerySuggested += value;
                    this.serviceStatus.StatusChanged += value;
               }
               remove
               {
                    CommandManager.RequerySuggested -= value;
                    this.serviceStatus.StatusChanged -= value;
               }
        }

        public bool CanExecute(object parameter)
        {
            // Any other state, such as StartPending, Running or StopPending, disables the command.
            return this.serviceStatus.CurrentStatus == ServiceControllerStatus.Stopped;
        }

        public void Execute(object parameter)
        {
            Log.Info("ControlEvent - Start server");
            // Execute does not report the outcome itself. StartServiceCallback receives it.
            serviceCommands.Start(StartServiceCallback);
        }

        private void StartServiceCallback(object sender, ServiceProcessEventArgs e)
        {
            // A null ProcessResult is handled as a failure. A successful start shows nothing.
            if (e.ProcessResult == null || !e.ProcessResult.IsSuccessful)
            {
                // The message box goes through the dispatcher so it is created on the UI thread,
                // whichever thread invokes the callback.
                dispatcherService.DispatchOnUIThread(() => viewService.ShowMessageBox(Application.Current.MainWindow, Resources.Start_Error,
                                                             adminConfiguration.ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Error));
            }
        }
    }
}
