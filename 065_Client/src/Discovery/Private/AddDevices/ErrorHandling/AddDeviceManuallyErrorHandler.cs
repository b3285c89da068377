/*
 * Decides, for a device entered by hand, whether to report a problem, and reports it by publishing
 * an AddDeviceManuallyResultMessage on the event messenger. DisplayErrorMessage tests a fixed
 * sequence of conditions: the device's error status, the list of devices already shown, and the
 * discovery result. The first match publishes an error message with a title and text and returns
 * true. When nothing matches, it publishes a success message and returns false, so a listener
 * receives exactly one message per call.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Logging;
using Client.Properties;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;

namespace Client.Discovery.Private.AddDevices.ErrorHandling
{
    internal class AddDeviceManuallyErrorHandler : IAddDeviceManuallyErrorHandler
    {
        private readonly IEventMessenger eventMessenger;

        public AddDeviceManuallyErrorHandler(IEventMessenger eventMessenger)
        {
            this.eventMessenger = eventMessenger;
        }

        /// <summary>
        /// Returns true when an error was reported. The order of the checks decides which single
        /// message is shown: a faulty device that also has bad credentials yields only the
        /// faulty-device message.
        /// </summary>
        public bool DisplayErrorMessage(
            IEnumerable<IDiscoveredDeviceViewModel> existingCameras,
            DiscoveredDevice discoveredDevice,
            DiscoveryResultTypeDto resultTypeDto)
        {
            if (discoveredDevice.ErrorStatusDto.IsFaultyDevice)
            {
                ShowFaultyCameraMessage();
                return true;
            }

            if (discoveredDevice.ErrorStatusDto.IsCommunicationError)
            {
                ShowCommunicationErrorMessage();
                return true;
            }

            IDiscoveredDeviceViewModel alreadyDiscoveredDevice =
                existingCameras.FirstOrDefault(device => device.Device.IsSameDevice(discoveredDevice));
            if (alreadyDiscoveredDevice != null)
            {
                ShowAlreadyDiscovered(alreadyDiscoveredDevice);
                return true;
            }

            // An AlreadyAdded result is reported only when the model is supported; an unsupported
            // model that is already added falls through to the credential check.
            if (resultTypeDto == DiscoveryResultTypeDto.AlreadyAdded
                && !discoveredDevice.ErrorStatusDto.IsModelNotSupported)
            {
                ShowAlreadyAddedToSystem(discoveredDevice);
                return true;
            }

            CredentialStatus credentialStatusDto = discoveredDevice.ErrorStatusDto.CredentialStatus;
            if (credentialStatusDto != CredentialStatus.Ok)
            {
                // The specific status travels in the message, so a listener can tell which
                // credential problem occurred.
                ShowHasInvalidCredentialsMessage(credentialStatusDto);
                return true;
            }

            eventMessenger.Publish(new AddDeviceManuallyResultMessage(true));
            return false;
        }

        private void ShowAlreadyDiscovered(IDiscoveredDeviceViewModel alreadyDiscoveredDevice)
        {
            Log.Info("Camera already added - {0}", alreadyDiscoveredDevice.DisplayName);
            eventMessenger.Publish(new AddDeviceManuallyResultMessage(Resources.SetupWizard_AddCamera_AlreadyDiscovered_Title,
                Resources.SetupWizard_AddCamera_AlreadyDiscovered));
        }

        private void ShowAlreadyAddedToSystem(DiscoveredDevice discoveredDevice)
        {
            Log.Info("Camera already added - {0}", discoveredDevice.MacAddress);
            eventMessenger.Publish(new AddDeviceManuallyResultMessage(Resources.SetupWizard_AddCamera_AlreadyAdded_Title,
                Resources.SetupWizard_AddCamera_AlreadyAdded));
        }

        private void ShowCommunicationErrorMessage()
        {
            Log.Info("IsCommunicationError when verifying address.");
            eventMessenger.Publish(new AddDeviceManuallyResultMessage(Resources.AddManually_Title,
                Resources.AddManually_Failed_VerifyAddress));
        }

        private void ShowFaultyCameraMessage()
        {
            Log.Info("IsFaultyDevice when verifying address.");
            eventMessenger.Publish(new AddDeviceManuallyResultMessage(Resources.AddManually_Title,
                Resources.AddManually_Failed_FaultyDevice));
        }

        private void ShowHasInvalidCredentialsMessage(CredentialStatus credentialStatus)
        {
            Log.Info("Invalid credentials when verifying address.");
            eventMessenger.Publish(new AddDeviceManuallyResultMessage(Resources.AddManually_Title,
                Resources.AddManually_Failed_InvalidCredentials, credentialStatus));
        }
    }
}
