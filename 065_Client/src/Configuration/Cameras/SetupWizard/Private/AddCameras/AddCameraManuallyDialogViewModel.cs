/*
 * Adds a camera by hand from an address the user types. On OK it splits the address into host and
 * HTTP port and starts camera discovery for that host on the server, all inside a progress dialog.
 * It then waits for an AddCameraManuallyResultMessage from the event messenger before it decides
 * the outcome. A failed result is shown in a message box, and OnOkAsync returns whether the add
 * succeeded.
 */
using System;
using System.Linq.Expressions;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;
using Client.Common.UI.ValidationRules;
using Client.Configuration.Cameras.SetupWizard.Private.AddCameras.ErrorHandling;
using Client.Properties;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;

namespace Client.Configuration.Cameras.SetupWizard.Private.AddCameras
{
    /// <summary>
    /// A viewmodel for the <see cref="AddCameraManuallyDialog"/>.
    /// </summary>
    internal class AddCameraManuallyDialogViewModel : DialogViewModelBase, IAddCameraManuallyDialogViewModel
    {
        /// <summary>
        /// Port used when the typed address has no ":port" part.
        /// </summary>
        private const int DefaultHttpPort = 80;
        private readonly IProgressService progressService;
        private readonly IAcsDeviceDiscoveryFacade acsDeviceDiscoveryFacade;
        private readonly ServerId serverId;
        private readonly IViewService viewService;
        private readonly IEventMessenger eventMessenger;

        /// <summary>
        /// Created anew on each OK. The message handler completes it, or the progress cancellation
        /// token cancels it.
        /// </summary>
        private TaskCompletionSource<AddCameraManuallyResultMessage> taskCompletionSource;

        /// <summary>
        /// Initializes a new instance of the <see cref="AddCameraManuallyDialogViewModel"/> class.
        /// </summary>
        /// <param name="parameters">The manual add parameters.</param>
        public AddCameraManuallyDialogViewModel(ManualAddParameters parameters)
        {
            this.progressService = parameters.ProgressService;
            this.acsDeviceDiscoveryFacade = parameters.AcsDeviceDiscoveryFacade;
            this.serverId = parameters.ServerId;
            this.viewService = parameters.ViewService;
            this.eventMessenger = parameters.EventMessenger;

            // Validation rule on CameraAddress with the add-manually error text as its message.
            this.RegisterValidators(() => this.CameraAddress, new HostNameValidation(Resources.AddManually_Validation_Error, true));
        }

        /// <summary>
        /// Gets or sets the camera address.
        /// </summary>
        public string CameraAddress
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets a value indicating whether use host name.
        /// </summary>
        public bool UseHostName { get; private set; }

        /// <inheritdoc/>
        protected override async Task<bool> OnOkAsync()
        {
            // The subscription is made before discovery starts, so a result message sent while
            // discovery runs is still caught.
            this.taskCompletionSource = new TaskCompletionSource<AddCameraManuallyResultMessage>();
            this.eventMessenger.Subscribe<AddCameraManuallyResultMessage>(this.HandleAddCameraManuallyErrorMessage);

            var connectionInfoDto = this.GetConnectionInfo();

            var result = await this.progressService.ShowProgressAsync(this, async (model, ct) =>
            {
                // Set title and description
                model.Title = Resources.AddManually_Title;
                model.Message = Resources.AddManually_VerifyAddress;
                model.AddErrorMessage<Exception>(Resources.AddManually_Failed);

                // Cancelling the progress run cancels the pending task, which ends the wait below.
                ct.Register(this.taskCompletionSource.SetCanceled);

                // Try to scan the device
                await this.acsDeviceDiscoveryFacade.DiscoverCamerasAsync(connectionInfoDto, ct);
                // Discovery returning is not enough; the run waits here until a result message
                // arrives.
                await this.taskCompletionSource.Task;
                return true;
            });

            // Unsubscribed after the progress run ends, whether or not it succeeded.
            this.eventMessenger.Unsubscribe<AddCameraManuallyResultMessage>(this.HandleAddCameraManuallyErrorMessage);

            // If the progress run did not return true, no result message is read and OK fails.
            if (!result)
            {
                return false;
            }

            // The task is already complete here, since the progress lambda awaited it before
            // returning true.
            var addCameraManuallyResultMessage = await this.taskCompletionSource.Task;

            if (!addCameraManuallyResultMessage.IsOk)
            {
                this.viewService.ShowMessageBox(this, addCameraManuallyResultMessage.ErrorMessage, addCameraManuallyResultMessage.ErrorTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }

            return addCameraManuallyResultMessage.IsOk;
        }

        /// <summary>
        /// Get the connection info dto.
        /// </summary>
        /// <returns>The connection info dto.</returns>
        private DeviceConnectionInfoDto GetConnectionInfo()
        {
            int httpPort = DefaultHttpPort;
            var cameraWithPort = CameraAddress.Split(':');

            if (cameraWithPort.Length > 1)
            {
                // A port part that is not a number makes int.Parse throw.
                httpPort = int.Parse(cameraWithPort[1], System.Globalization.CultureInfo.InvariantCulture);
            }

            IPAddress ip;

            // A host part such as "cam01" that does not parse as an IP address marks the entry as
            // a host name.
            if (!IPAddress.TryParse(cameraWithPort[0], out ip))
            {
                this.UseHostName = true;
            }

            var connectionInfoDto = new DeviceConnectionInfoDto((Guid)this.serverId, cameraWithPort[0], httpPort);
            return connectionInfoDto;
        }

        /// <summary>
        /// Handle error message when devices fail to connect.
        /// </summary>
        /// <param name="addCameraManuallyResultMessage">The <see cref="AddCameraManuallyResultMessage"/>.</param>
        private void HandleAddCameraManuallyErrorMessage(AddCameraManuallyResultMessage addCameraManuallyResultMessage)
        {
            // Only the first result message counts; later ones are dropped.
            if (this.taskCompletionSource.Task.IsCompleted)
            {
                return;
            }

            this.taskCompletionSource.TrySetResult(addCameraManuallyResultMessage);
        }
    }
}
