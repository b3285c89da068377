/*
 * Server operations for VMD2 motion detection: getting and setting a camera's configuration,
 * subscribing to motion metadata events, and fetching a video transformation matrix for connection
 * points. Vmd2ConfigurationSaved lets listeners react when a configuration is saved.
 */
namespace Client.Configuration.Cameras.MotionDetection.Vmd2
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.UI.Mvvm;
    using Common;
    using WindowsClientApi.Common;
    using WindowsClientApi.Services.RuleHandling.Events;
    using WindowsClientApi.Video.MotionDetection;
    using WindowsClientApi.Video.MotionDetection.Vmd2;
    using WindowsClientApi.Streaming.MediaStreaming;

    public interface IVmd2Service
    {
        event EventHandler Vmd2ConfigurationSaved;

        Task<Vmd2ConfigurationDto> GetConfigurationAsync(
            Window owner,
            int? cameraId,
            ServerId serverId);

        /// <summary>
        /// Unlike the getter, this call takes a view model as owner rather than a window.
        /// </summary>
        Task SetConfigurationAsync(
            IViewModelBase owner,
            int? cameraId,
            ServerId serverId,
            VmdVersionConfigurationDto vmdVersionConfigurationDto,
            Vmd2ConfigurationDto vmd2Configuration);

        /// <summary>
        /// Events are delivered through the IRemotePartialResult of MetadataEventDto, and the token
        /// lets the caller cancel the subscription.
        /// </summary>
        Task SubscribeToMotionDetectionAsync(
            int? cameraId,
            ServerId serverId,
            IRemotePartialResult<MetadataEventDto> remotePartialResult,
            CancellationToken ct);

        /// <summary>
        /// Takes the same connection point ids that the dialog view model holds.
        /// </summary>
        Task<VideoTransformationMatrixResultDto> GetVideoTransformationMatrixAsync(
            IList<Guid> connectionPoints,
            ServerId serverId,
            CancellationToken ct);
    }
}
