/*
 * Interprets a credential check result and publishes one VerifyCredentialResultMessage. Invalid
 * credentials take priority over trust and communication errors, and the text shown for them
 * depends on the device's API mode. When no flag is set, an ok message is published and false is
 * returned. No case writes to the log.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Telvonex.ClientCommunication.Prism;
using Client.Properties;
using Telvonex.Net;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;

namespace Client.Configuration.Discovery.Private.AddDevices.ErrorHandling
{
    /// <summary>
    /// Handles error messages for the Set-User scenario.
    /// </summary>
    internal class VerifyCredentialErrorHandler : IVerifyCredentialErrorHandler
    {
        private readonly IEventMessenger eventMessenger;

        /// <summary>
        /// Initializes a new instance of the <see cref="VerifyCredentialErrorHandler"/> class.
        /// </summary>
        public VerifyCredentialErrorHandler(IEventMessenger eventMessenger)
        {
            this.eventMessenger = eventMessenger;
        }

        /// <summary>
        /// Displays an error message for the Set-User scenario.
        /// </summary>
        /// <returns>Returns true if an error message was shown, false otherwise.</returns>
        public bool DisplayErrorMessage(IEnumerable<IDiscoveredDeviceViewModel> existingCameras, DiscoveredDevice discoveredDevice, DiscoveryResultTypeDto resultTypeDto)
        {
            if (discoveredDevice.ErrorStatusDto.HasInvalidCredentials)
            {
                // Devices in ApiMode.Create get the variant of the text that mentions
                // unsynchronized device clocks; every other mode gets the plain text.
                if (discoveredDevice.ApiMode == ApiMode.Create)
                {
                    ShowInvalidCredentialsWithUnsyncTimeReason();
                    return true;
                }

                ShowInvalidCredentials();
                return true;
            }

            // A trust error is shown here as an untrusted certificate, whereas the manual add
            // handler lets it pass as ok.
            if (discoveredDevice.ErrorStatusDto.IsTrustError)
            {
                ShowCertificateNotTrusted();
                return true;
            }

            if (discoveredDevice.ErrorStatusDto.IsCommunicationError)
            {
                ShowCommunicationError();
                return true;
            }

            eventMessenger.Publish(new VerifyCredentialResultMessage(isOk: true));
            return false;
        }

        private void ShowInvalidCredentials()
        {
            eventMessenger.Publish(new VerifyCredentialResultMessage(Resources.CredentialsDialog_Title, Regex.Unescape(Resources.CredentialsDialog_InvalidCredentials)));
        }

        private void ShowInvalidCredentialsWithUnsyncTimeReason()
        {
            eventMessenger.Publish(new VerifyCredentialResultMessage(Resources.CredentialsDialog_Title, Regex.Unescape(Resources.CredentialsDialog_InvalidCredentials_DeviceClocksUnsync)));
        }

        private void ShowCommunicationError()
        {
            eventMessenger.Publish(new VerifyCredentialResultMessage(Resources.CredentialsDialog_Title, Regex.Unescape(Resources.CredentialsDialog_CommunicationError)));
        }

        private void ShowCertificateNotTrusted()
        {
            // This is the only message in this class passed without Regex.Unescape, so any escape
            // sequences in this resource would appear literally.
            eventMessenger.Publish(new VerifyCredentialResultMessage(Resources.CredentialsDialog_Title, Resources.Device_HttpsCertificateNotTrusted));
        }
    }
}
