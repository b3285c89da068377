/*
 * Asynchronously fetches the motion-detection version configuration for a camera on a server. The
 * camera id is nullable, and a window owns any UI.
 */
namespace Client.Configuration.Cameras.MotionDetection
{
    using System.Threading.Tasks;
    using System.Windows;
    using Telvonex.ClientCommunication.Servers;
    using WindowsClientApi.Video.MotionDetection;

    public interface IVmdVersionService
    {
        Task<VmdVersionConfigurationDto> GetVmdVersionConfigurationAsync(
            Window owner,
            int? cameraId,
            ServerId serverId);
    }
}
