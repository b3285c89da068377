/*
 * Asynchronously fetches audio devices for camera configuration as a sequence of AudioDeviceDto.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Configuration.Cameras.MediaProfiles.Private.UI
{
    internal interface ICameraAudioService
    {
        Task<IEnumerable<AudioDeviceDto>> GetAudioDevicesAsync();
    }
}
