/*
 * Asks for a user name and password for a discovered device and checks them before the dialog
 * accepts. CredentialsDialog is the window, and CredentialsDialogViewModel holds the inputs and
 * their validators. On OK, the view model calls the credentials service inside a progress display
 * and then waits for a VerifyCredentialResultMessage from the event messenger to learn the
 * outcome. A TaskCompletionSource, created fresh on each OK press, links the message handler to
 * that waiting code. The handler is subscribed only while the progress run lasts.
 */
using Client.Configuration.Cameras.SetupWizard.Private;
using System.Diagnostics.CodeAnalysis;
using Client.Common.RenderWindow;
using Client.Common.UI.ValidationRules;
using Client.Properties;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;

namespace Client.Configuration.Discovery.Private
{
    /// <summary>
    /// Interaction logic for CredentialsDialog.xaml
    /// </summary>
    public partial class CredentialsDialog : ChromeWindow
    {
        public CredentialsDialog()
        {
            InitializeComponent();
        }
    }


    /// <summary>
    /// Requires a selected device; the other services are stored without checks. The user name must
    /// not be empty, and the password must not be null.
    /// </summary>
    internal class CredentialsDialogViewModel : DialogViewModelBase, ICredentialsDialogViewModel
    {
        private readonly ICredentialsService credentialsService;
        private readonly Telvonex.UI.Controls.Progress.IProgressService progressService;
        private readonly IViewService viewService;
        private readonly IDiscoveredDeviceViewModel selectedDevice;
        private readonly Telvonex.ClientCommunication.Prism.IEventMessenger eventMessenger;
        /// <summary>
        /// Completed by HandleVerifyCredentialResultMessage with the device's answer, or cancelled
        /// through the progress token. It is replaced on every OK press, so an earlier attempt's
        /// state never carries over.
        /// </summary>
        private System.Threading.Tasks.TaskCompletionSource<Client.Configuration.Discovery.Private.AddDevices.ErrorHandling.VerifyCredentialResultMessage> taskCompletionSource;

        public CredentialsDialogViewModel(
            ICredentialsService credentialsService,
            Telvonex.UI.Controls.Progress.IProgressService progressService,
            IViewService viewService,
            IDiscoveredDeviceViewModel selectedDevice,
            Telvonex.ClientCommunication.Prism.IEventMessenger eventMessenger)
        {
            Parameter.RequiresNotNull(selectedDevice);
            this.credentialsService = credentialsService;
            this.progressService = progressService;
            this.viewService = viewService;
            this.selectedDevice = selectedDevice;
            this.eventMessenger = eventMessenger;
            IsUpdatingAllCameras = true;

            this.RegisterValidators(
                () => UserName,
                new NotEmptyValidator(Resources.ValidationRuleMessage_EnterUserName));

            this.RegisterValidators(
                () => Password,
                new NotNullValidator(Resources.ValidationRuleMessage_EnterPassword));

            // Set after the validator is registered, so the password starts as an empty string
            // rather than null.
            Password = System.String.Empty;
        }

        public string Title => Resources.CredentialsDialog_Title;

        public string UserName
        {
            get => Get<string>();
            set => Set(value);
        }

        public string Password
        {
            get => Get<string>();
            set => Set(value);
        }

        public bool IsUpdatingAllCameras
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Returns true only when the verification message reports IsOk. A false result from the
        /// progress run, or a result message with IsOk false, returns false. In the second case a
        /// message box also shows the message's error text.
        /// </summary>
        protected override async System.Threading.Tasks.Task<bool> OnOkAsync()
        {
            Telvonex.Core.Logging.Log.Info("ControlEvent - Verify credentials");

            // The source is created before subscribing, so the handler never sees a null source.
            taskCompletionSource = new System.Threading.Tasks.TaskCompletionSource<Client.Configuration.Discovery.Private.AddDevices.ErrorHandling.VerifyCredentialResultMessage>();
            // Subscribing before the verify call means a result message that arrives quickly is
            // not lost.
            eventMessenger.Subscribe<Client.Configuration.Discovery.Private.AddDevices.ErrorHandling.VerifyCredentialResultMessage>(HandleVerifyCredentialResultMessage);  

            var result = await this.progressService.ShowProgressAsync(
                this,
                async (model, cancellationToken) =>
                    {
                        model.Title = Title;
                        model.Message = Resources.Device_VerifyCredentials;
                        model.AddErrorMessage<System.Exception>(Resources.Device_VerifyCredentials_Failed);

                        // Cancelling the progress cancels the pending task, so the await below
                        // ends instead of waiting for a message that may never come.
                        cancellationToken.Register(taskCompletionSource.SetCanceled);

                        await this.credentialsService.VerifyCredentialsAsync(
                            this.selectedDevice.Device,
                            UserName,
                            Password,
                            IsUpdatingAllCameras,
                            cancellationToken);

                        // The service call alone does not finish the run; it ends when the result
                        // message arrives.
                        await taskCompletionSource.Task;
                        return true;
                    });

            // Runs after the progress run whatever its outcome, so later messages no longer reach
            // this dialog.
            eventMessenger.Unsubscribe<Client.Configuration.Discovery.Private.AddDevices.ErrorHandling.VerifyCredentialResultMessage>(HandleVerifyCredentialResultMessage); 

            if (!result)
            {
                return false;
            }

            // The lambda returns true only after this task completes, so here the result is
            // already there and the await does not block.
            var message = await taskCompletionSource.Task;
            if (!message.IsOk)
            {
                viewService.ShowMessageBox(
                    this,
                    message.ErrorMessage,
                    message.ErrorTitle,
                    System.Windows.MessageBoxButton.OK,
                    System.Windows.MessageBoxImage.Asterisk);
            }
            
            return message.IsOk;
        }

        private void HandleVerifyCredentialResultMessage(Client.Configuration.Discovery.Private.AddDevices.ErrorHandling.VerifyCredentialResultMessage verifyCredentialResultMessage)
        {
            // Ignores messages that arrive after the attempt was cancelled or already answered,
            // such as a second result for the same request.
            if (taskCompletionSource.Task.IsCompleted)
            { 
                return;
            }

            Telvonex.Core.Logging.Log.Info("Verifying credentials finished. Result: {0}", verifyCredentialResultMessage.IsOk);

            taskCompletionSource.TrySetResult(verifyCredentialResultMessage);
        }
    }
}
