/*
 * Lets the user accept a server certificate that needs first trust and then retries the log on.
 * CanExecute enables the command only while the shared ServerStatus reports CertificateFirstTrust.
 * Execute reads the certificate details right away, then queues the real work on the UI thread
 * inside a logging context. That work shows an error if no details exist. Otherwise it asks the
 * dialog service to show and process the first-trust dialog, and it hands the current ServerData
 * to the retry service only when the user accepts.
 */
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using Client.Application.LogOn.Private.Status;
using Client.Common.Certificates;
using Client.Properties;
using System;
using System.Windows.Input;

namespace Client.Application.LogOn.CertificateValidation
{
    internal class IgnoreCertificateWarningCommand : IIgnoreCertificateWarningCommand
    {
        private readonly IRetryLogOnService retryLogOnService;
        private readonly IViewModelBase owner;
        private readonly IDispatcherService dispatcherService;
        private readonly ICertificateDialogService certificateDialogService;
        private readonly ServerStatus serverStatus;

        public IgnoreCertificateWarningCommand(
            IRetryLogOnService retryLogOnService, 
            IViewModelBase owner, 
            IDispatcherService dispatcherService, 
            ICertificateDialogService certificateDialogService, 
            ServerStatus serverStatus)
        {
            this.retryLogOnService = retryLogOnService;
            this.owner = owner;
            this.dispatcherService = dispatcherService;
            this.certificateDialogService = certificateDialogService;
            this.serverStatus = serverStatus;
        }

        public event EventHandler CanExecuteChanged
        {
            // This event handling is needed as CommandManager does does not know if the ServerStatus has changed. 
            // This handles that
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public bool CanExecute(object parameter)
        {
            // After the next requery, any other status code disables bound controls.
            return serverStatus.StatusCode == ServerStatusCode.CertificateFirstTrust;
        }

        public void Execute(object parameter)
        {
            // The details are taken when Execute is called. The status code and ServerData used
            // below are read later, when the dispatched work runs.
            var validationDetails = serverStatus.ServerData?.CertificateValidationDetails;
            dispatcherService.BeginDispatchOnUIThread(() =>
            {
                Log.Context(async () =>
                {
                    Log.Info("Ignore certificate warning for server " + serverStatus.ServerData?.AddressAndPort);
                    // Keeping the null check as it is needed for now to remove the warning
                    if (validationDetails == null)
                    {
                        Log.Warn($"Certificate details were not available. {serverStatus}");
                        certificateDialogService.ShowErrorDialog(
                            owner, 
                            Resources.IgnoreCertificateWarningCommand_UnknownError_Message, 
                            "Unknown error when ignoring certificate warning");
                        return;
                    }

                    // The status is checked again because it may have changed after Execute queued
                    // this work. If the user declines the dialog, it returns false and no retry
                    // happens.
                    if (serverStatus.StatusCode != ServerStatusCode.CertificateFirstTrust || !certificateDialogService.ShowAndProcessFirstTrustDialog(owner, validationDetails))
                    {
                        return;
                    }

                    Log.Debug("First trust dialog accepted, attempting log on");
                    // The dialog service has already pinned the certificate by the time this runs,
                    // so the retry comes after the pin.
                    await retryLogOnService.RetryLogOnAndReportAsync(serverStatus.ServerData);
                });
            });
        }
    }
}
