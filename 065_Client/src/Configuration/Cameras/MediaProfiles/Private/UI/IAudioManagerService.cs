/*
 * Asynchronously fetches the audio devices and the targets known to the audio manager, each as a
 * read-only list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Services.AudioManager.Dtos;

namespace Client.Configuration.Cameras.MediaProfiles.Private.UI
{
    public interface IAudioManagerService
    {
        Task<IReadOnlyList<AudioDeviceDto>> GetAudioManagerDevicesAsync();
        Task<IReadOnlyList<AudioManagerTargetDto>> GetAudioManagerTargetsAsync();
    }
}
