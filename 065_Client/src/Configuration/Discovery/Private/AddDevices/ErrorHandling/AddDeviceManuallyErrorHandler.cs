/*
 * Turns the result of adding a device manually into one published AddDeviceManuallyResultMessage.
 * DisplayErrorMessage checks the error flags in a fixed priority order. For the first flag that
 * applies, it logs the flag and publishes an error message with a title and text. When no flag
 * applies, it publishes an ok message. The return value tells the caller whether an error was
 * shown. A trust error is logged but reported as ok, and returns false.
 */
using System.Collections.Generic;
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Logging;
using Client.Properties;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;

namespace Client.Configuration.Discovery.Private.AddDevices.ErrorHandling
{
    /// <summary>
    /// Handles error messages for the add device manually scenario.
    /// </summary>
    internal class AddDeviceManuallyErrorHandler : IAddDeviceManuallyErrorHandler
    {
        /// <summary>
        /// Carries every result message; the user-facing text reaches the screen only through what
        /// is published here.
        /// </summary>
        private readonly IEventMessenger eventMessenger;

        /// <summary>
        /// Initializes a new instance of the <see cref="AddDeviceManuallyErrorHandler"/> class.
        /// </summary>
        public AddDeviceManuallyErrorHandler(IEventMessenger eventMessenger)
        {
            this.eventMessenger = eventMessenger;
        }

        /// <summary>
        /// Displays an error message for the add device manually scenario.
        /// </summary>
        /// <returns>Returns true if an error message was shown, false otherwise.</returns>
        public bool DisplayErrorMessage(IEnumerable<IDiscoveredDeviceViewModel> existingCameras, DiscoveredDevice discoveredDevice, DiscoveryResultTypeDto resultTypeDto)
        {
            // The faulty device check comes first, so it wins over every other flag, including
            // already added.
            if (discoveredDevice.ErrorStatusDto.IsFaultyDevice)
            {
                ShowFaultyCamera();
                return true;
            }

            // An already added device is reported only when its model is supported. An already
            // added device with an unsupported model falls through to the checks below.
            if (resultTypeDto == DiscoveryResultTypeDto.AlreadyAdded && !discoveredDevice.ErrorStatusDto.IsModelNotSupported)
            {
                ShowAlreadyAddedToSystem(discoveredDevice);
                return true;
            }

            // Trust errors are not shown: an ok message is published and false is returned, so the
            // caller goes on as if no error had been displayed.
            if (discoveredDevice.ErrorStatusDto.IsTrustError)
            {
                HandleTrustError();
                return false;
            }

            if (discoveredDevice.ErrorStatusDto.IsCommunicationError)
            {
                ShowCommunicationError();
                return true;
            }

            if (discoveredDevice.ErrorStatusDto.HasUnsupportedVideoCodec)
            {
                ShowUnsupportedVideoCodecError();
                return true;
            }

            if (discoveredDevice.ErrorStatusDto.HasUnsupportedAudioCodec)
            {
                ShowUnsupportedAudioCodecError();
                return true;
            }

            // No flag matched, so ok is published and false returned, the same result the trust
            // error case gives.
            eventMessenger.Publish(new AddDeviceManuallyResultMessage(isOk: true));
            return false;
        }

        private void ShowUnsupportedAudioCodecError()
        {
            // nameof yields only the last name, so this logs "HasUnsupportedAudioCodec when
            // verifying address."
            Log.Info($"{nameof(DiscoveredDevice.ErrorStatusDto.HasUnsupportedAudioCodec)} when verifying address.");
            eventMessenger.Publish(new AddDeviceManuallyResultMessage(Resources.ManualDiscovery_WindowTitle, Resources.ManualDiscovery_Stream_Failed_UnsupportedAudioCodec));
        }

        private void ShowUnsupportedVideoCodecError()
        {
            Log.Info($"{nameof(DiscoveredDevice.ErrorStatusDto.HasUnsupportedVideoCodec)} when verifying address.");
            eventMessenger.Publish(new AddDeviceManuallyResultMessage(Resources.ManualDiscovery_WindowTitle, Resources.ManualDiscovery_Stream_Failed_UnsupportedVideoCodec));
        }

        private void ShowAlreadyAddedToSystem(DiscoveredDevice discoveredDevice)
        {
            // The MAC address goes into the log so the duplicate device can be identified.
            Log.Info("Camera already added - {0}", discoveredDevice.MacAddress);
            eventMessenger.Publish(new AddDeviceManuallyResultMessage(Resources.ManualDiscovery_WindowTitle, Resources.SetupWizard_AddCamera_AlreadyAdded));
        }

        private void ShowCommunicationError()
        {
            Log.Info($"{nameof(DiscoveredDevice.ErrorStatusDto.IsCommunicationError)} when verifying address.");
            eventMessenger.Publish(new AddDeviceManuallyResultMessage(Resources.ManualDiscovery_WindowTitle, Resources.AddManually_Failed_VerifyAddress));
        }

        private void ShowFaultyCamera()
        {
            Log.Info($"{nameof(DiscoveredDevice.ErrorStatusDto.IsFaultyDevice)} when verifying address.");
            eventMessenger.Publish(new AddDeviceManuallyResultMessage(Resources.ManualDiscovery_WindowTitle, Resources.AddManually_Failed_FaultyDevice));
        }

        private void HandleTrustError()
        {
            //may happens if there are 2 cameras with the same https settings that don't match.
            Log.Info($"{nameof(DiscoveredDevice.ErrorStatusDto.IsTrustError)} when verifying address.");
            eventMessenger.Publish(new AddDeviceManuallyResultMessage(isOk: true));
        }
    }
}
