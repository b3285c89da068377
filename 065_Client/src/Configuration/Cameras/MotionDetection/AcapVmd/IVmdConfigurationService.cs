using WindowsClientApi.Video.MotionDetection;
using Telvonex.UI.Mvvm;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using WindowsClientApi.Common;
using WindowsClientApi.Services.RuleHandling.Events;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.Video.MotionDetection;

namespace Client.Configuration.Cameras.MotionDetection.AcapVmd
{
    /// <summary>
    /// Reads and writes motion detection configuration and subscribes to motion events.
    /// </summary>
    public interface IVmdConfigurationService
    {
        /// <summary>
        /// Raised after a configuration has been saved.
        /// </summary>
        event EventHandler? VmdConfigurationSaved;

        /// <summary>
        /// Null when no configuration could be read.
        /// </summary>
        Task<VmdConfigurationDto?> GetVmdConfigurationAsync(Window owner, IdDto cameraId);

        Task SetVmdConfigurationAsync(IViewModelBase owner, IdDto cameraId, VmdConfigurationDto vmdConfigurationDto);

        /// <summary>
        /// Reports motion activity for the device through the partial result until the token is
        /// cancelled.
        /// </summary>
        Task SubscribeToMotionDetectionAsync(IdDto deviceId, IRemotePartialResult<DeviceEventActivityDto> remotePartialResult, CancellationToken ct);

        /// <summary>
        /// Gets the video transformation matrix.
        /// </summary>
        /// <param name="cameraId">The camera to get matrix from</param>
        /// <param name="qualityLevel">The quality level</param>
        /// <param name="serverId">The id of the server which stores the configuration</param>
        /// <param name="ct">The cancellation token</param>
        Task<VideoTransformationMatrixResultDto?> GetVideoTransformationMatrixAsync(int cameraId, QualityLevel qualityLevel, Telvonex.ClientCommunication.Servers.ServerId serverId, CancellationToken ct);
    }
}
