/*
 * Gets and sets a camera's VMD1 configuration on a server, using a nullable camera id and an
 * owning window.
 */
namespace Client.Configuration.Cameras.MotionDetection.Vmd1
{
    using System.Threading.Tasks;
    using System.Windows;
    using Telvonex.ClientCommunication.Servers;
    using WindowsClientApi.Video.MotionDetection;
    using WindowsClientApi.Video.MotionDetection.Vmd1;

    public interface IVmd1Service
    {
        Task<Vmd1ConfigurationDto> GetConfigurationAsync(
            Window owner,
            int? cameraId,
            ServerId serverId);

        /// <summary>
        /// Saving takes the version configuration as well as the VMD1 settings, so the caller must
        /// hold both before calling.
        /// </summary>
        Task SetConfigurationAsync(
            Window owner,
            int? cameraId,
            ServerId serverId,
            VmdVersionConfigurationDto vmdVersionConfigurationDto,
            Vmd1ConfigurationDto vmd1ConfigurationDto);
    }
}
