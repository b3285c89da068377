using System.Collections.Generic;
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Logging;
using Client.Properties;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;

namespace Client.Configuration.Discovery.Private.AddDevices.ErrorHandling
{
    /// <summary>
    /// Handles error messages for the set credential scenario.
    /// </summary>
    internal class SetCredentialErrorHandler : ISetCredentialErrorHandler
    {
        private readonly IEventMessenger eventMessenger;

        /// <summary>
        /// Initializes a new instance of the <see cref="SetCredentialErrorHandler"/> class.
        /// </summary>
        public SetCredentialErrorHandler(IEventMessenger eventMessenger)
        {
            this.eventMessenger = eventMessenger;
        }

        /// <summary>
        /// Displays an error message for the set credential scenario.
        /// </summary>
        /// <returns>Returns true if an error message was shown, false otherwise.</returns>
        public bool DisplayErrorMessage(IEnumerable<IDiscoveredDeviceViewModel> existingCameras, DiscoveredDevice discoveredDevice, DiscoveryResultTypeDto resultTypeDto)
        {
            // A communication error and a required user setup both give the same "failed to set
            // password" message.
            if (discoveredDevice.ErrorStatusDto.IsCommunicationError || discoveredDevice.ErrorStatusDto.IsUserSetupRequired)
            {
                ShowFailedToSetCredential();
                return true;
            }

            // Success is still published so listeners can close or advance the dialog.
            eventMessenger.Publish(new SetCredentialsResultMessage(isOk: true));
            return false;
        }

        private void ShowFailedToSetCredential()
        {
            Log.Info("Failed to set password");
            eventMessenger.Publish(new SetCredentialsResultMessage(Resources.Device_SetPassword_Title, Resources.Device_SetPassword_Failed));
        }
    }
}
