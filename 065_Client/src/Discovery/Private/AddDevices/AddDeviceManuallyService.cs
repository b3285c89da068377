/*
 * Runs the manual add-device flow: it shows an address dialog, asks the discovery facade to probe
 * that address on a given server, and then, if the device reports missing or rejected credentials,
 * asks for credentials until it accepts them or the user cancels. The facade call does not return
 * the outcome; each DiscoverCamerasAsync overload subscribes to AddDeviceManuallyResultMessage on
 * the event messenger before starting discovery. It then waits for the first such message inside a
 * progress dialog and unsubscribes afterwards. ShowErrorMessageIfNotOk decides which outcomes
 * become a message box, so that credential problems in the first pass lead to the credentials
 * prompt rather than an error.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using CA.Core.Net;
using Client.Discovery.Private.AddDevices.ErrorHandling;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;
using Client.Configuration.Discovery.Private;

namespace Client.Discovery.Private.AddDevices
{
    internal class AddDeviceManuallyService : IAddDeviceManuallyService
    {
        /// <summary>
        /// Port used when the typed address is neither a URI nor has a ":port" part.
        /// </summary>
        private const int DefaultHttpPort = 80;
        private readonly IProgressService progressService;
        private readonly IDeviceDiscoveryFacade discoveryFacade;
        private readonly IViewService viewService;
        private readonly IEventMessenger eventMessenger;
        private readonly Func<IAddDeviceManuallyDialogViewModel> viewModelProvider;
        /// <summary>
        /// Each factory is called once per ExecuteAddManuallyAsync run, so the credentials view
        /// model (and whatever the user typed into it) is reused across every retry of the
        /// credentials dialog.
        /// </summary>
        private readonly Func<IAddDeviceManuallyCredentialsDialogViewModel> credentialsViewModelProvider;

        public AddDeviceManuallyService(
            IProgressService progressService,
            IDeviceDiscoveryFacade discoveryFacade,
            IViewService viewService,
            IEventMessenger eventMessenger,
            Func<IAddDeviceManuallyDialogViewModel> viewModelProvider,
            Func<IAddDeviceManuallyCredentialsDialogViewModel> credentialsViewModelProvider)
        {
            this.progressService = progressService;
            this.discoveryFacade = discoveryFacade;
            this.viewService = viewService;
            this.eventMessenger = eventMessenger;
            this.viewModelProvider = viewModelProvider;
            this.credentialsViewModelProvider = credentialsViewModelProvider;

        }

        /// <summary>
        /// Nothing happens unless the address dialog returns true; a false or null result from
        /// ShowDialog ends the flow.
        /// </summary>
        public async Task ExecuteAddManuallyAsync(IViewModelBase viewModelBase, ServerId serverId)
        {
            IAddDeviceManuallyDialogViewModel addDeviceManuallyViewModel = viewModelProvider();

            bool? dialogResult = viewService.ShowDialog<AddDeviceManuallyDialog>(viewModelBase, addDeviceManuallyViewModel);
            if (dialogResult == true)
            {
                string cameraAddress = addDeviceManuallyViewModel.DeviceAddress;
                AddDeviceManuallyResultMessage addDeviceResultMessage =
                    await DiscoverCamerasAsync(viewModelBase, cameraAddress, serverId);
                // Passing false keeps NoCredentials and InvalidCredentials results silent here,
                // because those two statuses lead straight to the credentials prompt below.
                ShowErrorMessageIfNotOk(viewModelBase, addDeviceResultMessage, false);

                // A null message means the progress run did not succeed, so no credentials prompt
                // follows.
                if (addDeviceResultMessage != null
                    && (addDeviceResultMessage.CredentialStatus == CredentialStatus.NoCredentials
                        || addDeviceResultMessage.CredentialStatus == CredentialStatus.InvalidCredentials)
                )
                {
                    bool validCredentials = false;
                    IAddDeviceManuallyCredentialsDialogViewModel addCameraManuallyCredentialsDialogViewModel =
                        credentialsViewModelProvider();
                    // NoCredentials starts with digest enabled; InvalidCredentials starts with
                    // digest disabled.
                    bool useDigest = addDeviceResultMessage.CredentialStatus != CredentialStatus.InvalidCredentials;

                    // Loops until a result carries a status other than NoCredentials or
                    // InvalidCredentials, or the user closes the credentials dialog without
                    // confirming.
                    while (!validCredentials)
                    {
                        dialogResult =
                            viewService.ShowDialog<AddDeviceManuallyCredentialsDialog>(viewModelBase,
                                addCameraManuallyCredentialsDialogViewModel);
                        if (dialogResult != true)
                        {
                            break;
                        }

                        AddDeviceManuallyResultMessage credentialsResultMessage = await DiscoverCamerasAsync(
                            viewModelBase,
                            serverId,
                            cameraAddress,
                            addCameraManuallyCredentialsDialogViewModel.UserName,
                            addCameraManuallyCredentialsDialogViewModel.Password,
                            useDigest);
                        // Passing true shows the error even for credential statuses, so the user
                        // learns why the dialog reopens.
                        ShowErrorMessageIfNotOk(viewModelBase, credentialsResultMessage, true);

                        // A null result (failed or cancelled progress) leaves validCredentials
                        // false, so the credentials dialog is shown again.
                        if (credentialsResultMessage != null)
                        {
                            validCredentials = credentialsResultMessage.CredentialStatus != CredentialStatus.NoCredentials
                                               && credentialsResultMessage.CredentialStatus !=
                                               CredentialStatus.InvalidCredentials;
                            // After a rejected attempt every later retry goes without digest; for
                            // example NoCredentials starts with useDigest true, and one
                            // InvalidCredentials reply switches it to false for the rest of the
                            // loop.
                            if (credentialsResultMessage.CredentialStatus == CredentialStatus.InvalidCredentials)
                            {
                                useDigest = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the connection target from free text. A URI is passed whole with
        /// UriHelper.NoPort; otherwise "cam1:8080" splits into host "cam1" and port 8080, and
        /// "cam1" alone gets port 80. Anything after a second ':' is ignored, and a non-numeric
        /// port makes int.Parse throw a FormatException.
        /// </summary>
        private static DeviceConnectionInfoDto GetConnectionInfo(ServerId serverId, string cameraAddress)
        {
            if (UriHelper.IsUri(cameraAddress))
            {
                return new DeviceConnectionInfoDto(serverId, cameraAddress, UriHelper.NoPort);
            }

            int httpPort = DefaultHttpPort;
            string[] splittedCameraAddress = cameraAddress.Split(':');
            if (splittedCameraAddress.Length > 1)
            {
                httpPort = int.Parse(splittedCameraAddress[1], CultureInfo.InvariantCulture);
            }

            return new DeviceConnectionInfoDto(serverId, splittedCameraAddress[0], httpPort);
        }

        private async Task<AddDeviceManuallyResultMessage> DiscoverCamerasAsync(
            IViewModelBase viewModelBase,
            string cameraAddress,
            ServerId serverId)
        {
            // The completion source links the event callback to the awaiting code; TrySetResult
            // keeps only the first message, and later ones are ignored.
            var resultCompletionSource = new TaskCompletionSource<AddDeviceManuallyResultMessage>();
            Action<AddDeviceManuallyResultMessage> eventHandler = resultMessage => resultCompletionSource.TrySetResult(resultMessage);
            // Subscribing before discovery starts ensures a reply that arrives quickly is not
            // lost.
            eventMessenger.Subscribe(eventHandler);

            DeviceConnectionInfoDto connectionInfo = GetConnectionInfo(serverId, cameraAddress);

            bool isSuccess = await progressService.ShowProgressAsync(viewModelBase, async (model, ct) =>
            {
                model.Title = Properties.Resources.AddManually_Title;
                model.Message = Properties.Resources.AddManually_VerifyAddress;
                model.AddErrorMessage<Exception>(Properties.Resources.AddManually_Failed);
                ct.Register(() => resultCompletionSource.TrySetCanceled());

                await discoveryFacade.DiscoverDevicesOnAddressAsync(connectionInfo, ct);

                // Discovery finishing is not enough: the progress stays open until the result
                // message arrives or the token is cancelled.
                await resultCompletionSource.Task;

                return true;
            });
            // The handler is removed whether the progress succeeded, failed or was cancelled.
            eventMessenger.Unsubscribe(eventHandler);
            // When the progress service reports no success, null is returned instead of awaiting a
            // task that may be cancelled.
            if (!isSuccess)
            {
                return null;
            }

            // The task has already completed inside the progress lambda, so this await only reads
            // the result.
            return await resultCompletionSource.Task;
        }

        /// <summary>
        /// Credential-verifying overload; its parameter order differs from the address-only
        /// overload (serverId comes before cameraAddress), so both are picked by signature.
        /// </summary>
        private async Task<AddDeviceManuallyResultMessage> DiscoverCamerasAsync(
            IViewModelBase viewModelBase,
            ServerId serverId,
            string cameraAddress,
            string username,
            string password,
            bool useDigest)
        {
            var resultCompletionSource = new TaskCompletionSource<AddDeviceManuallyResultMessage>();
            Action<AddDeviceManuallyResultMessage> eventHandler =
                resultMessage => resultCompletionSource.TrySetResult(resultMessage);
            eventMessenger.Subscribe(eventHandler);

            DeviceConnectionInfoDto connectionInfo = GetConnectionInfo(serverId, cameraAddress);

            bool isSuccess = await progressService.ShowProgressAsync(viewModelBase, async (model, ct) =>
            {
                model.Title = Properties.Resources.AddManually_Title;
                model.Message = Properties.Resources.Device_VerifyCredentials;
                model.AddErrorMessage<Exception>(Properties.Resources.Device_VerifyCredentials_Failed);
                ct.Register(() => resultCompletionSource.TrySetCanceled());

                await discoveryFacade.DiscoverDevicesOnAddressAndCredentialsAsync(connectionInfo, username, password,
                    useDigest, ct);

                await resultCompletionSource.Task;

                return true;
            });
            eventMessenger.Unsubscribe(eventHandler);
            if (!isSuccess)
            {
                return null;
            }

            return await resultCompletionSource.Task;
        }

        /// <summary>
        /// Shows the message's own error text only for non-null, not-OK results; credential
        /// statuses count as errors only when showInvalidCredentials is true.
        /// </summary>
        private void ShowErrorMessageIfNotOk(IViewModelBase viewModelBase,
            AddDeviceManuallyResultMessage addDeviceManuallyResultMessage, bool showInvalidCredentials)
        {
            if (addDeviceManuallyResultMessage != null && !addDeviceManuallyResultMessage.IsOk
                && (showInvalidCredentials ||
                    (addDeviceManuallyResultMessage.CredentialStatus != CredentialStatus.NoCredentials
                     && addDeviceManuallyResultMessage.CredentialStatus !=
                     CredentialStatus.InvalidCredentials)))
            {
                viewService.ShowMessageBox(viewModelBase, addDeviceManuallyResultMessage.ErrorMessage,
                    addDeviceManuallyResultMessage.ErrorTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }
    }
}
