/*
 * The dialog collects a user name and password, both checked as non-empty, and on OK verifies them
 * for the selected camera. OnOkAsync creates a fresh completion source, subscribes to
 * VerifyCredentialResultMessage and runs ShowVerifyCredentialsProgress under the progress service.
 * That callback starts verification, then waits until HandleVerifyCredentialResultMessage
 * completes the shared source with the result message. After unsubscribing, OnOkAsync reads that
 * message, shows its error in a message box when it is not OK, and returns its IsOk flag.
 */
using Client.Configuration.Discovery.Private;
using System;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;
using Client.Common.UI.ValidationRules;
using Client.Configuration.Cameras.SetupWizard.Private.AddCameras.ErrorHandling;
using Client.Properties;

namespace Client.Configuration.Cameras.SetupWizard.Private.AddCameras
{
    /// <summary>
    /// ViewModel that manages the dialog for entering camera credentials
    /// </summary>
    public class CredentialsDialogViewModel : DialogViewModelBase, ICredentialsDialogViewModel
    {
        private readonly ICredentialsService credentialsService;
        private readonly IProgressService progressService;
        private readonly IViewService viewService;
        private readonly IDiscoveredCameraViewModel selectedCamera;
        private readonly IEventMessenger eventMessenger;
        /// <summary>
        /// Replaced on each OK press and read through this field by OnOkAsync, the message handler
        /// and the progress callback, so all three work on the same attempt.
        /// </summary>
        private TaskCompletionSource<VerifyCredentialResultMessage> taskCompletionSource;

        /// <summary>
        /// Initializes a new instance of the <see cref="CredentialsDialogViewModel"/> class.
        /// </summary>
        internal CredentialsDialogViewModel(
            ICredentialsService credentialsService,
            IProgressService progressService,
            IViewService viewService,
            IDiscoveredCameraViewModel selectedCamera,
            IEventMessenger eventMessenger)
        {
            Parameter.RequiresNotNull(selectedCamera);

            this.credentialsService = credentialsService;
            this.progressService = progressService;
            this.viewService = viewService;
            this.selectedCamera = selectedCamera;
            this.eventMessenger = eventMessenger;
            // The dialog opens with updating all cameras selected; this flag is passed on to
            // VerifyCredentialsAsync.
            IsUpdatingAllCameras = true;

            RegisterValidators(() => UserName, new NotEmptyValidator(Resources.ValidationRuleMessage_EnterUserName));
            RegisterValidators(() => Password, new NotEmptyValidator(Resources.ValidationRuleMessage_EnterPassword));
        }

        /// <summary>
        /// Gets the dialog title
        /// </summary>
        public string Title
        {
            get { return Resources.CredentialsDialog_Title; }
        }

        /// <summary>
        /// Gets or sets UserName
        /// </summary>
        public string UserName
        {
            get { return Property(() => UserName); }
            set { Property(() => UserName, value); }
        }

        /// <summary>
        /// Gets or sets Password
        /// </summary>
        public string Password
        {
            get { return Property(() => Password); }
            set { Property(() => Password, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether user wants to update credentials on all cameras
        /// </summary>
        public bool IsUpdatingAllCameras
        {
            get { return Property(() => IsUpdatingAllCameras); }
            set { Property(() => IsUpdatingAllCameras, value); }
        }

        /// <summary>
        /// Method for handling when ok is pressed
        /// </summary>
        /// <returns>
        /// Boolean Task
        /// </returns>
        protected override async Task<bool> OnOkAsync()
        {
            Log.Info("ControlEvent - Verify credentials");
            // Creating the source and subscribing before progress starts ensures a result
            // published during verification finds both the handler and a non-null source.
            taskCompletionSource = new TaskCompletionSource<VerifyCredentialResultMessage>();
            eventMessenger.Subscribe<VerifyCredentialResultMessage>(HandleVerifyCredentialResultMessage);
            var result = await progressService.ShowProgressAsync(this, ShowVerifyCredentialsProgress);
            // Unsubscribing once progress has ended keeps later result messages from reaching this
            // dialog.
            eventMessenger.Unsubscribe<VerifyCredentialResultMessage>(HandleVerifyCredentialResultMessage);

            // When the progress service returns false, the result source is not awaited and no
            // message box is shown.
            if (!result)
            {
                return false;
            }

            // A true result means the progress callback already awaited this task, so it is
            // complete here and the await returns at once.
            var verifyCredentialResultMessage = await taskCompletionSource.Task;

            if (!verifyCredentialResultMessage.IsOk)
            {
                viewService.ShowMessageBox(
                    this,
                    verifyCredentialResultMessage.ErrorMessage,
                    verifyCredentialResultMessage.ErrorTitle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Asterisk);
            }

            return verifyCredentialResultMessage.IsOk;
        }

        private void HandleVerifyCredentialResultMessage(VerifyCredentialResultMessage verifyCredentialResultMessage)
        {
            // Only the first result counts; messages arriving after the source has completed or
            // been cancelled are ignored.
            if (taskCompletionSource.Task.IsCompleted)
            {
                return;
            }

            Log.Info("Verifying credentials finished. Result: {0}", verifyCredentialResultMessage.IsOk);
            taskCompletionSource.TrySetResult(verifyCredentialResultMessage);
        }

        private async Task<bool> ShowVerifyCredentialsProgress(IProgressViewModel model, System.Threading.CancellationToken ct)
        {
            model.Title = Title;
            model.Message = Resources.Camera_VerifyCredentials;
            model.AddErrorMessage<Exception>(Resources.Camera_VerifyCredentials_Failed);

            // The local copy keeps the cancellation callback bound to this attempt's source even
            // if a later OK press replaces the field.
            var completionSource = taskCompletionSource;
            // Cancelling the token cancels the source, so the final wait ends with a cancellation
            // instead of waiting for a message that may never come.
            ct.Register(() => completionSource.TrySetCanceled());

            await credentialsService.VerifyCredentialsAsync(
                selectedCamera.Camera,
                UserName,
                Password,
                IsUpdatingAllCameras,
                selectedCamera.Camera.ServerId,
                ct);

            // Completion of VerifyCredentialsAsync alone is not enough; the outcome arrives as a
            // message, so this waits until the handler sets the result.
            await taskCompletionSource.Task;
            return true;
        }
    }
}
