/*
 * Reports the result of checking a device's credentials by publishing a
 * VerifyCredentialResultMessage, and returns true when an error was shown. Invalid credentials are
 * tested before a communication error, the reverse of the tilt handler, so a device with both
 * problems shows the credentials message. The existing camera list and result type are not
 * consulted, and nothing is logged.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Telvonex.ClientCommunication.Prism;
using Client.Properties;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;

namespace Client.Discovery.Private.AddDevices.ErrorHandling
{
    internal class VerifyCredentialErrorHandler : IVerifyCredentialErrorHandler
    {
        private readonly IEventMessenger eventMessenger;

        public VerifyCredentialErrorHandler(IEventMessenger eventMessenger)
        {
            this.eventMessenger = eventMessenger;
        }

        public bool DisplayErrorMessage(
            IEnumerable<IDiscoveredDeviceViewModel> existingCameras,
            DiscoveredDevice discoveredDevice,
            DiscoveryResultTypeDto resultTypeDto)
        {
            if (discoveredDevice.ErrorStatusDto.HasInvalidCredentials)
            {
                ShowInvalidCredentials();
                return true;
            }

            if (discoveredDevice.ErrorStatusDto.IsCommunicationError)
            {
                ShowCommunicationError();
                return true;
            }

            eventMessenger.Publish(new VerifyCredentialResultMessage(true));
            return false;
        }

        private void ShowInvalidCredentials()
        {
            eventMessenger.Publish(
                new VerifyCredentialResultMessage(Resources.CredentialsDialog_Title,
                    Regex.Unescape(Resources.CredentialsDialog_InvalidCredentials)));
        }

        private void ShowCommunicationError()
        {
            eventMessenger.Publish(
                new VerifyCredentialResultMessage(Resources.CredentialsDialog_Title,
                    Regex.Unescape(Resources.CredentialsDialog_CommunicationError)));
        }
    }
}
