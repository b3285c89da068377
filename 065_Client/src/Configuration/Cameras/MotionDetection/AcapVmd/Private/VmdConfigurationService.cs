/*
 * Front end for ACAP VMD motion detection settings. Reading and writing a camera's configuration
 * runs inside a progress operation with telemetry that maps failure types to messages. Subscribing
 * to motion events and fetching a video transformation matrix go straight to the facades. A
 * successful write raises VmdConfigurationSaved once the facade call has returned.
 */
using WindowsClientApi.Video.LiveViewStreaming;
using WindowsClientApi.Video.MotionDetection;
using WindowsClientApi.Video.MotionDetection.AcapVmd;
namespace Client.Configuration.Cameras.MotionDetection.AcapVmd.Private
{
    using System;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;

    using Telvonex.Core.Contracts;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Telemetry;

    using CA.Core.Properties;
    using CA.Core.Remoting;

    using Client.Common.Telemetering;
    using Client.Common.UI;
    using Client.Properties;

    using WindowsClientApi.Common;
    using WindowsClientApi.Services.RuleHandling.Events;
    using WindowsClientApi.Streaming.MediaStreaming;
    using WindowsClientApi.VideoSourceHandling.LiveViewStreaming;
    using WindowsClientApi.Video.MotionDetection;
    using WindowsClientApi.Video.MotionDetection.AcapVmd;
    using WindowsClientApi.VideoSourceHandling.MotionDetection.AcapVmd;

    public class VmdConfigurationService : IVmdConfigurationService
    {
        private readonly IAcapVmdConfigurationFacade acapVmdConfigurationFacade;
        private readonly ILiveViewFacade liveViewFacade;
        private readonly IProgressService progressService;

        public VmdConfigurationService(
            IAcapVmdConfigurationFacade acapVmdConfigurationFacade,
            ILiveViewFacade liveViewFacade,
            IProgressService progressService)
        {
            Parameter.RequiresNotNull(progressService);
            Parameter.RequiresNotNull(acapVmdConfigurationFacade);
            this.acapVmdConfigurationFacade = acapVmdConfigurationFacade;
            this.liveViewFacade = liveViewFacade;
            this.progressService = progressService;
        }

        /// <summary>
        /// Raised only from SetVmdConfigurationAsync, after the facade call completes without
        /// throwing; the sender is this service and the args are always EventArgs.Empty.
        /// </summary>
        public event EventHandler VmdConfigurationSaved;

        /// <summary>
        /// The owner window is required. The configuration comes from the facade call inside the
        /// progress operation, which passes in its own cancellation token.
        /// </summary>
        public Task<VmdConfigurationDto> GetVmdConfigurationAsync(Window owner, IdDto cameraId)
        {
            Parameter.RequiresNotNull(owner);

            return this.progressService
                       .ShowProgressWithTelemetryAsync<VmdConfigurationDto>(
                           owner,
                           (model, ct) =>
                           {
                               model.Title = Resources.MotionDetection;
                               model.Message = Resources.MotionDetection_GetConfiguration;
                               // Each AddErrorMessage ties an exception type to its message. The
                               // two version-specific types get the same format resource, filled
                               // with 2 or 4 to match their type names. The general VMD exception
                               // and communication failures share one message.
                               model.AddErrorMessage<Vmd2ConfigurationException>(
                                           Resources.MotionDetection_Failed_GetConfiguration_VersionSpecific.FormatUI(2));
                               model.AddErrorMessage<Vmd4ConfigurationException>(
                                           Resources.MotionDetection_Failed_GetConfiguration_VersionSpecific.FormatUI(4));
                               model.AddErrorMessage<AcapVmdConfigurationException>(
                                           Resources.MotionDetection_Failed_GetConfiguration);
                               model.AddErrorMessage<CommunicationException>(
                                           Resources.MotionDetection_Failed_GetConfiguration);

                               return this.acapVmdConfigurationFacade.GetVmdConfigurationAsync(cameraId, ct);
                           },
                           UserInteractionTelemetryResources.RetrievingMotionDetectionConfiguration);
        }

        public Task SetVmdConfigurationAsync(
            IViewModelBase owner, 
            IdDto cameraId, 
            VmdConfigurationDto vmdConfigurationDto)
        {
            Parameter.RequiresNotNull(owner);

            return this.progressService
                       .ShowProgressWithTelemetryAsync(
                           owner,
                           async (model, ct) =>
                           {
                               model.Title = Resources.MotionDetection;
                               model.Message = Resources.MotionDetection_Update;
                               // Only one message is registered here, for the base Exception type,
                               // rather than one per type as in the read path.
                               model.AddErrorMessage<Exception>(Resources.AcapVmd_Failed_Update);

                               await this.acapVmdConfigurationFacade.SetVmdConfigurationAsync(cameraId,
                                   vmdConfigurationDto, ct);

                               // Runs only if the await above did not throw, so a failed write
                               // raises no event; handlers run inside the progress operation.
                               InvokeConfigurationSaved(EventArgs.Empty);
                           },
                           UserInteractionTelemetryResources.UpdatingMotionDetectionConfiguration);
        }

        /// <summary>
        /// No progress operation here. The caller's partial result is adapted with ToRemoteResultUI
        /// and passed to the facade with the device id and token.
        /// </summary>
        public Task SubscribeToMotionDetectionAsync(IdDto deviceId, IRemotePartialResult<DeviceEventActivityDto> remotePartialResult, 
            CancellationToken ct)
        {
            return this.acapVmdConfigurationFacade
                       .SubscribeToMotionDetectionAsync(
                           deviceId,
                           remotePartialResult.ToRemoteResultUI(),
                           ct);
        }

        /// <summary>
        /// Combines serverId, converted to its Guid, with the int cameraId to form the IdDto the
        /// live view facade takes.
        /// </summary>
        public Task<VideoTransformationMatrixResultDto> GetVideoTransformationMatrixAsync(
            int cameraId, 
            QualityLevel qualityLevel, 
            ServerId serverId, 
            CancellationToken ct)
        {
            return this.liveViewFacade.GetVideoTransformationMatrixAsync(
                new IdDto((Guid)serverId, cameraId), 
                qualityLevel, 
                ct);
        }

        private void InvokeConfigurationSaved(EventArgs e)
        {
            // Does nothing when no handler is attached.
            this.VmdConfigurationSaved?.Invoke(this, e);
        }
    }
}
