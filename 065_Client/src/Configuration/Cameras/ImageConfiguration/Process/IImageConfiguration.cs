/*
 * Reads and writes a camera's image configuration on a server by camera id, with a window owning
 * any UI. The set call takes an isReverting flag and reports success as a bool.
 */
namespace Client.Configuration.Cameras.ImageConfiguration.Process
{
    using System.Threading.Tasks;
    using System.Windows;
    using Telvonex.ClientCommunication.Servers;
    using Data;

    public interface IImageConfiguration
    {
        Task<ImageConfigurationDO> GetImageConfigurationAsync(
            Window owner,
            ServerId serverId,
            int cameraId);

        Task<bool> SetImageConfigurationAsync(
            Window owner,
            ServerId serverId,
            int cameraId,
            ImageConfigurationDO imageConfiguration,
            bool isReverting);
    }
}
