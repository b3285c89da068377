/*
 * A credentials dialog model that validates a user name and password, asks the credentials service
 * to verify them for the selected device under a progress dialog, and then waits for a
 * VerifyCredentialResultMessage from the event messenger rather than for the service's own return
 * value. OnOkAsync and HandleVerifyCredentialResultMessage share taskCompletionSource: each OK
 * press replaces it before subscribing, the handler completes it, and OnOkAsync reads the result
 * once the progress dialog closes. A failed result is shown in a message box and keeps the dialog
 * from reporting success.
 */
namespace Client.Discovery.Private
{
    using JetBrains.Annotations;
    using System.Threading.Tasks;
    using Telvonex.ClientCommunication.Prism;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Mvvm.Validation;
    using Client.Common.UI.ValidationRules;
    using Client.Discovery.Private.AddDevices.ErrorHandling;
    using Client.Properties;
    using Client.Configuration.Discovery.Private;

    internal class CredentialsDialogViewModel : DialogViewModelBase, ICredentialsDialogViewModel
    {
        private readonly ICredentialsService credentialsService;
        private readonly IProgressService progressService;
        private readonly IViewService viewService;
        private readonly IDiscoveredDeviceViewModel selectedDevice;
        private readonly IEventMessenger eventMessenger;
        private TaskCompletionSource<VerifyCredentialResultMessage> taskCompletionSource;

        public CredentialsDialogViewModel(
            ICredentialsService credentialsService,
            IProgressService progressService,
            IViewService viewService,
            IDiscoveredDeviceViewModel selectedDevice,
            IEventMessenger eventMessenger)
        {
            Parameter.RequiresNotNull(selectedDevice);

            this.credentialsService = credentialsService;
            this.progressService = progressService;
            this.viewService = viewService;
            this.selectedDevice = selectedDevice;
            this.eventMessenger = eventMessenger;
            // Verification covers all cameras on the device unless the user clears this option.
            this.IsUpdatingAllCameras = true;
            this.RegisterValidators(() => this.UserName, new IValidationRule[]
            {
                new NotEmptyValidator(Resources.ValidationRuleMessage_EnterUserName)
            });

            // NotNullValidator rather than NotEmptyValidator, so an empty password passes where an
            // empty user name would not.
            this.RegisterValidators(() => this.Password, new IValidationRule[]
            {
                new NotNullValidator(Resources.ValidationRuleMessage_EnterPassword)
            });

            // Starts as empty rather than null so the password rule passes when the user types
            // nothing; the dialog's password box overwrites it on each change.
            this.Password = string.Empty;
        }

        public string Title => Resources.CredentialsDialog_Title;

        /// <summary>
        /// UserName for the current device updated when  VerifyCredential is called
        /// </summary>
        public string UserName
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        /// <summary>
        /// Password for the current device updated when  VerifyCredential is called
        /// </summary>
        public string Password
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        /// <summary>
        /// Indicates if the credentials are verified for all cameras on that device
        /// </summary>
        public bool IsUpdatingAllCameras
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        [NotNull]
        protected override async Task<bool> OnOkAsync()
        {
            Log.Info("ControlEvent - Verify credentials");

            // A new completion source for each OK press, so a result or cancellation from an
            // earlier attempt cannot complete this one.
            this.taskCompletionSource = new TaskCompletionSource<VerifyCredentialResultMessage>();
            // Subscribed only after the completion source exists, because the handler reads it as
            // soon as a message arrives.
            this.eventMessenger.Subscribe<VerifyCredentialResultMessage>(this.HandleVerifyCredentialResultMessage);

            var success = await this.progressService.ShowProgressAsync(this, async (model, ct) =>
            {
                model.Title = this.Title;
                model.Message = Resources.Device_VerifyCredentials;
                model.AddErrorMessage<System.Exception>(Resources.Device_VerifyCredentials_Failed);

                // Cancelling the progress dialog cancels the wait below; if a result already
                // arrived, the cancellation is ignored because the task is already complete.
                var completionSource = this.taskCompletionSource;
                // The local copy ties this registration to this attempt's completion source even
                // if a later OK press replaces the field.
                ct.Register(() => completionSource.TrySetCanceled());

                await this.credentialsService.VerifyCredentialsAsync(this.selectedDevice.Device, this.UserName, this.Password, this.IsUpdatingAllCameras, ct);

                // Waits for the handler to set the result, or for cancellation to cancel the task.
                await this.taskCompletionSource.Task;

                return true;
            });

            // Unsubscribed whether or not the progress dialog succeeded, so later results reach no
            // handler.
            this.eventMessenger.Unsubscribe<VerifyCredentialResultMessage>(this.HandleVerifyCredentialResultMessage);

            if (!success)
            {
                return false;
            }
            
            // When success is true the task already completed at the wait inside the progress
            // callback, so this returns its result at once.
            var result = await this.taskCompletionSource.Task;
            
            if (!result.IsOk)
            {
                this.viewService.ShowMessageBox(this, result.ErrorMessage, result.ErrorTitle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
            }

            return result.IsOk;
        }

        private void HandleVerifyCredentialResultMessage(VerifyCredentialResultMessage verifyCredentialResultMessage)
        {
            // A late or repeated message after a result or cancellation is dropped without
            // logging.
            if (this.taskCompletionSource.Task.IsCompleted)
            {
                return;
            }

            Log.Info("Verifying credentials finished. Result: {0}", verifyCredentialResultMessage.IsOk);

            this.taskCompletionSource.TrySetResult(verifyCredentialResultMessage);
        }
    }
}
