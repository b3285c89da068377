/*
 * Checks a pair of encrypted password entries through the RAM encryption utility service and shows
 * an error box for the first failure found, returning whether the password passed. The service
 * call runs on a dedicated worker thread that the caller joins, so the method blocks until the
 * check ends or the 20-second token cancels it. Every exception leaves the result null, which is
 * shown as a failure to verify. After that come the mismatch check and the validity check, in that
 * order.
 */
using Telvonex.ClientCommunication.Connection.ClientRamEncryption;
using Telvonex.UI.Mvvm;
using System;
using System.Threading;
using Client.Properties;

namespace Client.Common.RamPasswordEncryption
{
    internal class ClientRamEncryptionPasswordVerifier : IClientRamEncryptionPasswordVerifier
    {
        private readonly IClientRamEncryptionUtilityService clientRamEncryptionUtilityService;
        private readonly IViewService viewService;
        /// <summary>
        /// The token source cancels after this span, which ends the worker's wait with
        /// OperationCanceledException.
        /// </summary>
        private readonly TimeSpan timeoutTime = TimeSpan.FromSeconds(20);

        public ClientRamEncryptionPasswordVerifier(IClientRamEncryptionUtilityService clientRamEncryptionUtilityService, IViewService viewService)
        {
            this.clientRamEncryptionUtilityService = clientRamEncryptionUtilityService;
            this.viewService = viewService;
        }

        /// <summary>
        /// Passes a null length, so no password length is given to the service.
        /// </summary>
        public bool ValidPasswordAndShowMessagePopupAtFailure(IViewModelBase hostViewModel, string encryptedPassword, string encryptedPasswordConfirm)
        {
            return ValidPasswordAndShowMessagePopupAtFailureInternal(hostViewModel, encryptedPassword, encryptedPasswordConfirm, null);
        }

        public bool ValidPasswordAndShowMessagePopupAtFailure(
            IViewModelBase hostViewModel,
            string encryptedPassword,
            string encryptedPasswordConfirm,
            int passwordLength)
        {
            return ValidPasswordAndShowMessagePopupAtFailureInternal(hostViewModel, encryptedPassword, encryptedPasswordConfirm, passwordLength);
        }

        private bool ValidPasswordAndShowMessagePopupAtFailureInternal(IViewModelBase hostViewModel, string encryptedPassword, string encryptedPasswordConfirm, int? passwordLength)
        {
            PasswordValidationResult passwordValidationResults = null;
            using (var cts = new CancellationTokenSource(timeoutTime))
            {
                var ct = cts.Token;
                // Join below blocks the caller until this thread finishes, so
                // passwordValidationResults is either set or still null when it is read after the
                // using block.
                Thread worker = new Thread(() =>
                {
                    try
                    {
                        var validPasswordTask = clientRamEncryptionUtilityService.ValidPasswordAsync(
                            encryptedPassword, encryptedPasswordConfirm, passwordLength, ct);
                        // Wait(ct) throws when the timeout fires, while a fault inside the task
                        // arrives as an exception caught by the general catch, and in both cases
                        // the result stays null.
                        validPasswordTask.Wait(ct);
                        passwordValidationResults = validPasswordTask.Result;
                    }
                    catch (OperationCanceledException ex)
                    {                        
                        Telvonex.Core.Logging.Log.Debug(ex.Message);
                    }
                    catch (Exception ex)
                    {
                        Telvonex.Core.Logging.Log.Debug(ex.Message);
                    }
                });
                worker.Start();
                worker.Join();
            }

            // Null means the check timed out, was cancelled or failed, reported as a verification failure
            // rather than a mismatch.
            if (passwordValidationResults == null)
            {
                var res = viewService.ShowMessageBox(hostViewModel,
                    Resources.RamEncryptionValidatePassword_FailedToVerify,
                    Resources.RamEncryptionValidatePassword_PasswordErrorTitle, System.Windows.MessageBoxButton.OK,
                    System.Windows.MessageBoxImage.Error);
                return false;
            }

            // The mismatch check comes before the validity check, so two entries that differ get
            // the mismatch message even if they are also invalid.
            if (!passwordValidationResults.Equal)
            {
                var res = viewService.ShowMessageBox(hostViewModel,
                    Resources.RamEncryptionValidatePassword_PasswordsDontMatch,
                    Resources.RamEncryptionValidatePassword_PasswordErrorTitle, System.Windows.MessageBoxButton.OK,
                    System.Windows.MessageBoxImage.Error);
                return false;
            }

            if (!passwordValidationResults.VapixValid)
            {
                var res = viewService.ShowMessageBox(hostViewModel,
                    Resources.RamEncryptionValidatePassword_NotValid,
                    Resources.RamEncryptionValidatePassword_PasswordErrorTitle, System.Windows.MessageBoxButton.OK,
                    System.Windows.MessageBoxImage.Error);
                return false;
            }

            // Reached only when a result came back, both entries are equal and the service reports
            // them valid.
            return true;
        }
    }
}
