/*
 * Adds a device from an address the user types. It shows an address dialog, then runs discovery
 * under a progress dialog, and the outcome arrives as an AddDeviceManuallyResultMessage on the
 * event messenger. When that message says the device needs authentication or a changed default
 * password, a credentials dialog is shown and discovery is retried with the entered user name and
 * password. This repeats until the status no longer asks for credentials or the user closes the
 * dialog. Each discovery call subscribes its own handler first and unsubscribes once the progress
 * run returns.
 */
using System;
using System.Threading.Tasks;
using System.Windows;

using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;

using CA.Core.Net;

using Client.Configuration.Discovery.Private.AddDevices.ErrorHandling;
using Client.Properties;

using WindowsClientApi.DeviceHandling.DeviceDiscovery;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Configuration.Discovery.Private.AddDevices
{
    internal class AddDeviceManuallyService : IAddDeviceManuallyService
    {
        /// <summary>
        /// Port used when the address has no port part or has one that doesn't parse as an integer.
        /// </summary>
        private const int DefaultHttpPort = 80;

        private readonly IProgressService progressService;
        private readonly IDeviceDiscoveryFacade discoveryFacade;
        private readonly IViewService viewService;
        private readonly IEventMessenger eventMessenger;
        /// <summary>
        /// Called once per ExecuteAddManuallyAsync run to get the dialog view models.
        /// </summary>
        private readonly Func<IAddDeviceManuallyDialogViewModel> viewModelProvider;
        private readonly Func<IAddDeviceManuallyCredentialsDialogViewModel> credentialsViewModelProvider;

        public AddDeviceManuallyService(IProgressService progressService, IDeviceDiscoveryFacade discoveryFacade, IViewService viewService, IEventMessenger eventMessenger,
            Func<IAddDeviceManuallyDialogViewModel> viewModelProvider, Func<IAddDeviceManuallyCredentialsDialogViewModel> credentialsViewModelProvider)
        {
            this.progressService = progressService;
            this.discoveryFacade = discoveryFacade;
            this.viewService = viewService;
            this.eventMessenger = eventMessenger;
            this.viewModelProvider = viewModelProvider;
            this.credentialsViewModelProvider = credentialsViewModelProvider;
        }

        public async Task ExecuteAddManuallyAsync(IViewModelBase viewModelBase, ServerId serverId)
        {
            var addCameraManuallyViewModel = viewModelProvider();
            var addCamerasManuallyResult = viewService.ShowDialog<AddDeviceManuallyDialog>(viewModelBase, addCameraManuallyViewModel);
            // ShowDialog returns a nullable bool, and only an explicit true continues; false or
            // null ends the method.
            if (addCamerasManuallyResult == true)
            {
                var cameraAddress = UriHelper.CleanUpAddress(addCameraManuallyViewModel.DeviceAddress);
                var addDeviceManuallyResultMessage = await DiscoverCamerasAsync(viewModelBase, cameraAddress, serverId);
                // Passing false hides credential-related errors here, because those cases lead to
                // the credentials dialog below instead of a message box.
                ShowErrorMessageIfNotOk(viewModelBase, addDeviceManuallyResultMessage, false);

                // A null message means the progress run was cancelled or failed, so no credential
                // prompt follows.
                if (addDeviceManuallyResultMessage != null && (addDeviceManuallyResultMessage.CredentialStatus == CredentialStatus.DefaultPasswordNeedsToBeChanged || addDeviceManuallyResultMessage.CredentialStatus == CredentialStatus.AuthenticationRequired))
                {
                    var validCredentials = false;
                    var addCameraManuallyCredentialsDialogViewModel = credentialsViewModelProvider();
                    // AuthenticationRequired maps to EncryptedAndAuthenticated, while the
                    // default-password case uses Encrypted.
                    var securityMode = addDeviceManuallyResultMessage.CredentialStatus == CredentialStatus.AuthenticationRequired ? SecurityMode.EncryptedAndAuthenticated : SecurityMode.Encrypted;
                    // The same view model is shown on every pass, so a user name entered earlier
                    // is still set. The loop stops once credentials are accepted or the dialog
                    // closes without returning true.
                    while (!validCredentials && viewService.ShowDialog<AddDeviceManuallyCredentialsDialog>(viewModelBase, addCameraManuallyCredentialsDialogViewModel) == true)
                    {
                        var retryResult = await DiscoverCamerasAsync(viewModelBase, serverId, cameraAddress, addCameraManuallyCredentialsDialogViewModel.UserName, addCameraManuallyCredentialsDialogViewModel.Password, securityMode);
                        // Passing true here, so rejected credentials are reported before the
                        // dialog reappears.
                        ShowErrorMessageIfNotOk(viewModelBase, retryResult, true);

                        // A null retry result from a cancelled progress run leaves
                        // validCredentials false, so the credentials dialog opens again.
                        if (retryResult != null)
                        {
                            // Any status other than the two credential ones ends the loop, even
                            // when IsOk is false; such an error has already been shown above.
                            validCredentials = retryResult.CredentialStatus != CredentialStatus.DefaultPasswordNeedsToBeChanged && retryResult.CredentialStatus != CredentialStatus.AuthenticationRequired;

                            // Raises the mode if the device now asks for authentication; nothing
                            // lowers it again.
                            if (retryResult.CredentialStatus == CredentialStatus.AuthenticationRequired)
                            {
                                securityMode = SecurityMode.EncryptedAndAuthenticated;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the connection target. A full URI goes through unchanged with UriHelper.NoPort;
        /// otherwise the text is split on ':' into host and port. For example "cam:8080" gives host
        /// cam and port 8080, "cam" and "cam:abc" give port 80, and anything after a second colon
        /// is ignored.
        /// </summary>
        private static DeviceConnectionInfoDto GetConnectionInfo(ServerId serverId, string cameraAddress)
        {
            if (UriHelper.IsUri(cameraAddress))
            {
                return new DeviceConnectionInfoDto(serverId, cameraAddress, UriHelper.NoPort);
            }
            var port = DefaultHttpPort;
            var split = cameraAddress.Split(':');
            if (split.Length > 1)
            {
                if (!int.TryParse(split[1], out port))
                {
                    // int.TryParse leaves port at 0 on failure, so the default is restored.
                    port = DefaultHttpPort;
                }
            }
            var connectionInfoDto = new DeviceConnectionInfoDto(serverId, split[0], port);
            return connectionInfoDto;
        }

        /// <summary>
        /// Discovery for an address alone. The facade call only starts the work; the outcome comes
        /// back as a message, which the subscribed handler routes into the TaskCompletionSource.
        /// </summary>
        private async Task<AddDeviceManuallyResultMessage> DiscoverCamerasAsync(IViewModelBase viewModelBase, string cameraAddress, ServerId serverId)
        {
            var asyncTask = new TaskCompletionSource<AddDeviceManuallyResultMessage>();
            // Any AddDeviceManuallyResultMessage completes the task, and it is not matched to this
            // address. TrySetResult ignores later messages and messages arriving after
            // cancellation instead of throwing.
            Action<AddDeviceManuallyResultMessage> localAction = resultMessage => asyncTask.TrySetResult(resultMessage);
            // Subscribing before discovery starts lets a message published while it runs reach the
            // handler.
            eventMessenger.Subscribe(localAction);

            var connectionInfoDto = GetConnectionInfo(serverId, cameraAddress);

            var result = await progressService.ShowProgressAsync(viewModelBase, async (model, ct) =>
            {
                model.Title = Resources.AddManually_Title;
                model.Message = Resources.AddManually_VerifyAddress;
                model.AddErrorMessage<Exception>(Resources.AddManually_Failed);
                // Cancelling the progress run cancels the pending wait, so the await below ends
                // instead of waiting for a message.
                ct.Register(asyncTask.SetCanceled);

                await discoveryFacade.DiscoverDevicesOnAddressAsync(connectionInfoDto, ct);

                // Keeps the progress dialog open until the result message arrives.
                await asyncTask.Task;

                return true;
            });

            // Runs once the progress run returns, whether its result was true or false, so the
            // handler doesn't outlive this call.
            eventMessenger.Unsubscribe(localAction);

            if (!result)
            {
                //Cancelled or failed
                return null;
            }
            // The task has completed by now, so this only extracts the message.
            return await asyncTask.Task;
        }

        /// <summary>
        /// Same pattern as the address-only overload, but it passes the user name, password and
        /// security mode and shows the credential-check texts.
        /// </summary>
        private async Task<AddDeviceManuallyResultMessage> DiscoverCamerasAsync(IViewModelBase viewModelBase, ServerId serverId, string cameraAddress, string username, string password, SecurityMode securityMode)
        {
            var asyncTask = new TaskCompletionSource<AddDeviceManuallyResultMessage>();
            Action<AddDeviceManuallyResultMessage> eventHandler = resultMessage => asyncTask.TrySetResult(resultMessage);
            eventMessenger.Subscribe(eventHandler);

            var connectionInfoDto = GetConnectionInfo(serverId, cameraAddress);

            var result = await progressService.ShowProgressAsync(viewModelBase, async (model, ct) =>
            {
                model.Title = Resources.AddManually_Title;
                model.Message = Resources.Device_VerifyCredentials;
                model.AddErrorMessage<Exception>(Resources.Device_VerifyCredentials_Failed);
                ct.Register(asyncTask.SetCanceled);

                await discoveryFacade.DiscoverDevicesOnAddressAndCredentialsAsync(connectionInfoDto, username, password, securityMode, ct);

                await asyncTask.Task;

                return true;
            });

            eventMessenger.Unsubscribe(eventHandler);

            if (!result)
            {
                //Cancelled or failed
                return null;
            }
            return await asyncTask.Task;
        }

        private void ShowErrorMessageIfNotOk(IViewModelBase viewModelBase, AddDeviceManuallyResultMessage addDeviceManuallyResultMessage, bool showInvalidCredentials)
        {
            // Null results from a cancelled run and OK results show nothing.
            if (addDeviceManuallyResultMessage != null && !addDeviceManuallyResultMessage.IsOk)
            {
                // Credential statuses are reported only when showInvalidCredentials is true; other
                // failures always are.
                if (showInvalidCredentials || (addDeviceManuallyResultMessage.CredentialStatus != CredentialStatus.DefaultPasswordNeedsToBeChanged && addDeviceManuallyResultMessage.CredentialStatus != CredentialStatus.AuthenticationRequired))
                {
                    viewService.ShowMessageBox(viewModelBase, addDeviceManuallyResultMessage.ErrorMessage, addDeviceManuallyResultMessage.ErrorTitle, MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
        }
    }
}
