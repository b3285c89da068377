/*
 * Acts as a WPF command that responds to a certificate warning: it reads the certificate
 * validation details from the server status and shows an error dialog when they are missing. When
 * the status is first-trust, it shows the first-trust dialog and, if that is accepted, starts a
 * log-on retry without waiting for it. CanExecute depends only on the status code, and WPF's
 * requery mechanism decides when it is checked again.
 */
using Telvonex.ClientCommunication.Connection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Client.Application.LogOn.Private.Status;
using Client.Common.Certificates;
using Client.Common.Telemetering;
using Client.Properties;
using Telvonex.UI.Mvvm;
using System;
using System.Windows.Input;

namespace Client.Application.LogOn.CertificateValidation.Private
{
    internal class IgnoreCertificateWarningCommand : IIgnoreCertificateWarningCommand
    {
        private readonly IRetryLogOnService retryLogOnService;
        private readonly IViewModelBase owner;
        private readonly ICertificateDialogService certificateDialogService;
        private readonly ServerStatus serverStatus;

        public IgnoreCertificateWarningCommand(IRetryLogOnService retryLogOnService, IViewModelBase owner, ICertificateDialogService certificateDialogService, ServerStatus serverStatus)
        {
            this.retryLogOnService = retryLogOnService;
            this.owner = owner;
            this.certificateDialogService = certificateDialogService;
            this.serverStatus = serverStatus;
        }

        /// <summary>
        /// Handlers are attached to CommandManager.RequerySuggested, so the command never raises
        /// this event itself and WPF re-evaluates CanExecute on its own requery cycles.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public void Execute(object parameter)
        {
            // This is null when either ServerData or its CertificateValidationDetails is null, and
            // both cases take the error-dialog branch.
            var validationDetails = serverStatus.ServerData?.CertificateValidationDetails;
            Log.Context(() =>
            {
                Log.Info($"Ignore certificate warning for server {serverStatus.ServerData?.AddressAndPort}");

                // The null check comes before the status check, so missing details show the error
                // dialog whatever the status code is.
                if (validationDetails == null)
                {
                    Log.Warn($"Certificate details were not available. {serverStatus}");
                    certificateDialogService.ShowErrorDialog(owner, Resources.IgnoreCertificateWarningCommand_UnknownError_Message, UserInteractionTelemetryResources.CertificateUnknownErrorDialog);
                    return;
                }

                // When details exist but the status is not first-trust, only the log line above
                // runs.
                if (serverStatus.StatusCode == ServerStatusCode.CertificateFirstTrust)
                {
                    if (certificateDialogService.ShowAndProcessFirstTrustDialog(owner, validationDetails))
                    {
                        Log.Debug("First trust dialog accepted, attempting log on");
                        // The task is not awaited, so Execute returns before the retry finishes,
                        // and any fault is handed to CrashOnFaulted.
                        retryLogOnService.RetryLogOnAndReportAsync(serverStatus.ServerData).CrashOnFaulted();
                    }
                }
            });
        }

        /// <summary>
        /// The parameter is ignored, and the result matches the only status for which Execute does
        /// more than log or show the error dialog.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return serverStatus.StatusCode == ServerStatusCode.CertificateFirstTrust;
        }
    }
}
