/*
 * Interprets the result of setting a camera's tilt orientation and publishes one
 * SetTiltOrientationResultMessage. A communication error or an unset orientation gives the
 * orientation failure message, and invalid credentials give the credentials message. Otherwise an
 * ok message is published and false is returned.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Logging;
using Client.Properties;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;

namespace Client.Configuration.Discovery.Private.AddDevices.ErrorHandling
{
    /// <summary>
    /// Handles error messages for 'set tilt orientation' scenario.
    /// </summary>
    internal class SetTiltOrientationErrorHandler : ISetTiltOrientationErrorHandler
    {
        private readonly IEventMessenger eventMessenger;

        /// <summary>
        /// Initializes a new instance of the <see cref="SetTiltOrientationErrorHandler"/> class.
        /// </summary>
        public SetTiltOrientationErrorHandler(IEventMessenger eventMessenger)
        {
            this.eventMessenger = eventMessenger;
        }

        /// <summary>
        /// Displays an error message for the 'set tilt orientation' scenario.
        /// </summary>
        /// <returns>Returns true if an error message was shown, false otherwise.</returns>
        public bool DisplayErrorMessage(IEnumerable<IDiscoveredDeviceViewModel> existingCameras, DiscoveredDevice discoveredDevice, DiscoveryResultTypeDto resultTypeDto)
        {
            // This check comes before credentials, so a device with both a communication error and
            // invalid credentials gets the orientation failure message.
            if (discoveredDevice.ErrorStatusDto.IsCommunicationError || discoveredDevice.ErrorStatusDto.IsTiltOrientationNotSet)
            {
                ShowFailedToSetTiltOrientation();
                return true;
            }

            if (discoveredDevice.ErrorStatusDto.HasInvalidCredentials)
            {
                ShowInvalidCredentials();
                return true;
            }

            eventMessenger.Publish(new SetTiltOrientationResultMessage(isOk: true));
            return false;
        }

        private void ShowFailedToSetTiltOrientation()
        {
            // The user-facing resource text also serves as the log entry.
            Log.Info(Resources.SetOrientationDialog_FailedToSetTiltOrientation);
            eventMessenger.Publish(new SetTiltOrientationResultMessage(Resources.SetOrientationDialog_Title, Resources.SetOrientationDialog_FailedToSetTiltOrientation));
        }

        private void ShowInvalidCredentials()
        {
            Log.Info(Resources.CredentialsDialog_InvalidCredentials);
            // Regex.Unescape turns escape sequences stored in the resource, such as backslash-n,
            // into real characters before display. The log line above uses the raw text.
            eventMessenger.Publish(new SetTiltOrientationResultMessage(Resources.CredentialsDialog_Title, Regex.Unescape(Resources.CredentialsDialog_InvalidCredentials)));
        }
    }
}
