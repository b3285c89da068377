/*
 * Resets the certificate authority through the service commands after the user confirms a warning.
 * Execute shows the OK/Cancel box synchronously and returns on Cancel. Otherwise it starts
 * ExecuteAsync and passes its task to CrashOnFaulted. ExecuteAsync holds ServiceCommandsLock while
 * it calls ResetCertificateAuthorityAsync and, on Success, while it waits for the status to reach
 * Running. Any other result releases the lock and then shows an error box on the UI thread. The
 * command is disabled while a service command is in progress or the service is in a pending state.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.UIDispatcher;
using Telvonex.UI.Mvvm;
using CA.Core.Processes;
using ServiceControl.Process;
using ServiceControl.Data;
using ServiceControl.Properties;

namespace ServiceControl.UI.Commands
{
    public class ResetCertificateAuthorityCommand : ServiceOperationCommand
    {
        private readonly IAcsServiceCommands serviceCommands;
        private readonly IAcsServiceStatus serviceStatus;

        public ResetCertificateAuthorityCommand(
            IAcsServiceCommands serviceCommands,
            IAcsServiceStatus serviceStatus,
            IServiceControlConfiguration serviceControlConfiguration,
            IDispatcherService dispatcherService,
            IViewService viewService)
            : base(serviceCommands, serviceStatus, serviceControlConfiguration, dispatcherService, viewService)
        {
            this.serviceCommands = serviceCommands;
            this.serviceStatus = serviceStatus;
        }

        public override bool CanExecute(object parameter)
        {
            // Both inputs feed CanExecuteChanged through the base class's event, so the button
            // re-enables when the status settles or the running command ends.
            return !ServiceCommands.IsCommandInProgress && !IsPending(serviceStatus.CurrentStatus);
        }

        public override void Execute(object parameter)
        {
            // Only Cancel aborts; any other result from the box proceeds to the reset.
            if (ShowResetCaRootWarningDialog() == MessageBoxResult.Cancel)
            {
                Log.Info("User canceled resetting the root CA dialog.");
                return;
            }
            this.ExecuteAsync().CrashOnFaulted();
        }

        /// <summary>
        /// Example: StartPending or StopPending returns true; Running, Stopped or Paused fall to
        /// the default and return false.
        /// </summary>
        private static bool IsPending(System.ServiceProcess.ServiceControllerStatus serviceStatusCurrentStatus)
        {
            switch (serviceStatusCurrentStatus)
            {
                case System.ServiceProcess.ServiceControllerStatus.ContinuePending:
                case System.ServiceProcess.ServiceControllerStatus.PausePending:
                case System.ServiceProcess.ServiceControllerStatus.StartPending:
                case System.ServiceProcess.ServiceControllerStatus.StopPending:
                    return true;
                default:
                    return false;
            }
        }

        private MessageBoxResult ShowResetCaRootWarningDialog()
        {
           return ViewService.ShowMessageBox(
                Application.Current.MainWindow,
                Resources.ToolsControl_CA_Reset_Dialog_Info,
                Resources.ToolsControl_CA_Reset_Dialog_Header,
                MessageBoxButton.OKCancel,
                MessageBoxImage.Information);
        }

        private async Task ExecuteAsync()
        {
            Log.Info("ControlEvent - Start ACS service");
            // The lock is released when the using block ends, before the error box appears, so a
            // failed reset does not keep the other commands that take ServiceCommandsLock waiting
            // on the user.
            using (await ServiceCommandsLock.BeginAsync())
            {
                var result = await this.serviceCommands.ResetCertificateAuthorityAsync();
                if (result == ServiceCommandResult.Success)
                {
                    // The operation counts as finished only once the service reports Running
                    // again.
                    await ServiceStatus.WaitForStatusAsync(System.ServiceProcess.ServiceControllerStatus.Running);
                    return;
                }
            }

            // Reached for every result other than Success. The box is dispatched because this
            // continuation may not run on the UI thread.
            await this.DispatcherService.DispatchOnUIThreadAsync(() =>
               this.ViewService.ShowMessageBox(
                   Application.Current.MainWindow,
                   Resources.Reset_Ca_Error,
                   ServiceControlConfiguration.ApplicationTitle,
                   MessageBoxButton.OK,
                   MessageBoxImage.Error));
        }
    }
}
