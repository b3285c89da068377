/*
 * Declares the calls that read and write a camera's motion detection settings and subscribe to its
 * motion events. Setting answers with a VmdConfigurationResultDto rather than the settings.
 */
using WindowsClientApi.Common;
using WindowsClientApi.Services.RuleHandling.Events;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace WindowsClientApi.Video.MotionDetection.AcapVmd
{
    [ServiceContract]
    public interface IAcapVmdConfigurationFacade
    {
        [OperationContract]
        Task<VmdConfigurationDto> GetVmdConfigurationAsync(IdDto cameraIdDto, CancellationToken ct);

        [OperationContract]
        Task<VmdConfigurationResultDto> SetVmdConfigurationAsync(IdDto cameraId, VmdConfigurationDto configurationDto, CancellationToken ct);

        /// <summary>
        /// Events are not returned; they arrive as DeviceEventActivityDto values through
        /// remotePartialResult.
        /// </summary>
        [OperationContract]
        Task SubscribeToMotionDetectionAsync(IdDto cameraId, IRemoteResults<DeviceEventActivityDto> remotePartialResult, CancellationToken ct);
    }
}
