using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common.ServerManagement;

namespace WindowsClientApi.Video.MotionDetection
{
    /// <summary>
    /// Tells where a camera's motion detection is configured.
    /// </summary>
    [ServiceContract]
    [ServiceKnownType(typeof(NotSupportedMotionConfigurationPageDto))]
    [ServiceKnownType(typeof(ExternalMotionDetectionConfigurationPageDto))]
    public interface IMotionDetectionConfigurationPageFacade
    {
        /// <summary>
        /// The camera's configuration page, or a <see cref="NotSupportedMotionConfigurationPageDto"/> when it has none.
        /// </summary>
        Task<IMotionDetectionConfigurationPageDto> GetOrDefaultAsync(ServerIdDto serverId, int cameraId, CancellationToken ct = default);
    }
}
