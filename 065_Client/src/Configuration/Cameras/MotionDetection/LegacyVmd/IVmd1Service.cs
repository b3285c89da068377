/*
 * Reads and writes the legacy Vmd1 configuration of a camera on a server, with a window as owner;
 * the camera id is nullable.
 */
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Video.MotionDetection.LegacyVmd;

namespace Client.Configuration.Cameras.MotionDetection.LegacyVmd
{
    public interface IVmd1Service
    {
        Task<Vmd1ConfigurationDto?> GetConfigurationAsync(Window owner, int? cameraId, ServerId serverId);

        Task SetConfigurationAsync(Window owner, int? cameraId, ServerId serverId, Vmd1ConfigurationDto vmd1ConfigurationDto);
    }
}
