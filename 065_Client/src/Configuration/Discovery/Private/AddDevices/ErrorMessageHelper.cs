/*
 * Turns discovery results into a single reason, shown to the user, why a device cannot be added.
 * The checks run in a fixed priority and the first match wins: faulty device, all devices already
 * added, communication error without trust errors, unsupported video codec, then unsupported audio
 * codec.
 */
using Client.Properties;
using System.Linq;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;
using ResultsDto = WindowsClientApi.DeviceHandling.DeviceDiscovery.DiscoveredDeviceResultsDto;

namespace Client.Configuration.Discovery.Private.AddDevices
{
    internal static class ErrorMessageHelper
    {
        /// <summary>
        /// Attempt to get an error message.
        /// </summary>
        /// <param name="results">The discover results.</param>
        /// <param name="errorMessage">The error message with a reason why a device could not be added.</param>
        /// <returns>True if an error message could be returned.</returns>
        public static bool TryGetErrorMessage(ResultsDto results, out string errorMessage)
        {
            errorMessage = null;
            // First() throws on an empty list, so callers must check for devices first. Every
            // status check except the already-added one looks only at this first device.
            var device = results.DiscoveredDevices.First().DiscoveredDeviceDto;

            if (device.ErrorStatusDto.IsFaultyDevice)
            {
                errorMessage = Resources.AddManually_Failed_FaultyDevice;
                return true;
            }

            // Matches only when every entry is already added. For example, two devices with one
            // added falls through.
            if (results.DiscoveredDevices.All(dto => dto.IsAlreadyAdded))
            {
                errorMessage = Resources.SetupWizard_AddCamera_AlreadyAdded;
                return true;
            }

            // A communication error that also has trust errors is not reported here and falls
            // through to the codec checks.
            if (device.ErrorStatusDto.IsCommunicationError && !device.ErrorStatusDto.HasTrustErrors)
            {
                errorMessage = Resources.AddManually_Failed_VerifyAddress;
                return true;
            }

            if (device.ErrorStatusDto.HasUnsupportedVideoCodec)
            {
                errorMessage = Resources.ManualDiscovery_Stream_Failed_UnsupportedVideoCodec;
                return true;
            }

            if (device.ErrorStatusDto.HasUnsupportedAudioCodec)
            {
                errorMessage = Resources.ManualDiscovery_Stream_Failed_UnsupportedAudioCodec;
                return true;
            }

            // When nothing matches, errorMessage stays null.
            return false;
        }
    }
}
