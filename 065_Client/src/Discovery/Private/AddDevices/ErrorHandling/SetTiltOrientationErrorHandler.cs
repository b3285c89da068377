/*
 * Reports the outcome of setting a camera's tilt orientation by publishing a
 * SetTiltOrientationResultMessage, the type SetOrientationDialogViewModel waits for. A
 * communication error or an orientation left unset counts as a failure to set it, and it is
 * checked before invalid credentials. Otherwise a success message is published and false is
 * returned.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Logging;
using Client.Properties;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;

namespace Client.Discovery.Private.AddDevices.ErrorHandling
{
    internal class SetTiltOrientationErrorHandler : ISetTiltOrientationErrorHandler
    {
        private readonly IEventMessenger eventMessenger;

        public SetTiltOrientationErrorHandler(IEventMessenger eventMessenger)
        {
            this.eventMessenger = eventMessenger;
        }

        public bool DisplayErrorMessage(IEnumerable<IDiscoveredDeviceViewModel> existingCameras,
            DiscoveredDevice discoveredDevice,
            DiscoveryResultTypeDto resultTypeDto)
        {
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

            eventMessenger.Publish(new SetTiltOrientationResultMessage(true));
            return false;
        }

        private void ShowFailedToSetTiltOrientation()
        {
            // The resource text itself is logged, so the log shows the same wording as the message
            // box.
            Log.Info(Resources.SetOrientationDialog_FailedToSetTiltOrientation);
            eventMessenger.Publish(new SetTiltOrientationResultMessage(Resources.SetOrientationDialog_Title,
                Resources.SetOrientationDialog_FailedToSetTiltOrientation));
        }

        private void ShowInvalidCredentials()
        {
            Log.Info(Resources.CredentialsDialog_InvalidCredentials);
            eventMessenger.Publish(new SetTiltOrientationResultMessage(Resources.CredentialsDialog_Title,
                Regex.Unescape(Resources.CredentialsDialog_InvalidCredentials)));
        }
    }
}
