/*
 * Wraps VMD2 motion-detection reads and writes for a camera on a server. Reads and saves run
 * inside the progress service, which shows a titled progress model with an error message. A save
 * sends the VMD2 configuration first, then the version configuration, and only then raises
 * Vmd2ConfigurationSaved. Motion-event subscriptions and video transformation matrix requests go
 * straight to their facades, with no progress UI.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.Core.Contracts;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using CA.Core.Remoting;
using Client.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.Services.RuleHandling.Events;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.Video.LiveViewStreaming;
using WindowsClientApi.Video.MotionDetection;
using WindowsClientApi.Video.MotionDetection.Vmd2;

namespace Client.Configuration.Cameras.MotionDetection.Vmd2.Private
{
    public class Vmd2Service : IVmd2Service
    {
        #region Fields

        private readonly IVmdVersionFacade vmdVersionFacade;
        private readonly IVmd2ConfigurationFacade vmd2ConfigurationFacade;
        private readonly ILiveViewFacade liveViewFacade;
        private readonly IProgressService progressService;

        #endregion

        #region Constructor

        public Vmd2Service(IVmdVersionFacade vmdVersionFacade, IVmd2ConfigurationFacade vmd2ConfigurationFacade, ILiveViewFacade liveViewFacade, IProgressService progressService)
        {
            Parameter.RequiresNotNull(progressService);
            Parameter.RequiresNotNull(vmdVersionFacade);
            Parameter.RequiresNotNull(vmd2ConfigurationFacade);

            this.vmdVersionFacade = vmdVersionFacade;
            this.vmd2ConfigurationFacade = vmd2ConfigurationFacade;
            this.liveViewFacade = liveViewFacade;
            this.progressService = progressService;
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised only after both awaits in SetConfigurationAsync finish; if either write throws,
        /// handlers are not called.
        /// </summary>
        public event EventHandler Vmd2ConfigurationSaved;

        #endregion

        #region Public Methods

        public Task<Vmd2ConfigurationDto> GetConfigurationAsync(Window owner, int? cameraId, Telvonex.ClientCommunication.Servers.ServerId serverId)
        {
            Parameter.RequiresNotNull(owner);
            // The facade call runs inside the progress callback, which supplies both the model
            // being configured and the cancellation token passed on to the facade. The caller gets
            // back the task from ShowProgressAsync.
            return progressService.ShowProgressAsync(owner, (model, ct) =>
                {
                    model.Title = Resources.MotionDetection_Title;
                    model.Message = Resources.MotionDetection_GetConfiguration;
                    // Registered against the base Exception type, so the text is tied to failures
                    // of any exception type during the fetch.
                    model.AddErrorMessage<Exception>(Resources.MotionDetection_Failed_GetConfiguration);
                    return vmd2ConfigurationFacade.GetConfigurationAsync(serverId, cameraId, ct);
                });
        }

        public Task SetConfigurationAsync(IViewModelBase owner, int? cameraId, Telvonex.ClientCommunication.Servers.ServerId serverId, VmdVersionConfigurationDto vmdVersionConfigurationDto, Vmd2ConfigurationDto vmd2Configuration)
        {
            Parameter.RequiresNotNull(owner);
            // Unlike the read, this lambda is async because two facade calls must run in sequence
            // under one progress display.
            return progressService.ShowProgressAsync(owner, async (model, ct) =>
            {
                model.Title = Resources.MotionDetection_Title;
                model.Message = Resources.MotionDetection_Update;
                model.AddErrorMessage<Exception>(Resources.Vmd2_Failed_Update);

                // When we change the detection type to or from Vmd2 we also need to send a SetConfiguration to vmd2 to ensure the detectionType is synched.
                await vmd2ConfigurationFacade.SetConfigurationAsync(serverId, cameraId, vmd2Configuration, ct);

                // Runs only once the VMD2 write above has completed, so a failure there stops the
                // version configuration from being sent.
                await vmdVersionFacade.SetConfigurationAsync(serverId, cameraId, vmdVersionConfigurationDto);
                InvokeConfigurationSaved(new EventArgs());
            });
        }

        public Task SubscribeToMotionDetectionAsync(int? deviceId, Telvonex.ClientCommunication.Servers.ServerId serverId, IRemotePartialResult<MetadataEventDto> remotePartialResult, CancellationToken ct)
        {
             // Converts the caller's partial-result sink with ToRemoteResultUI before handing it
             // to the facade, and ct controls how long the subscription lasts.
             return vmd2ConfigurationFacade.SubscribeToMotionDetectionAsync(serverId, deviceId, remotePartialResult.ToRemoteResultUI(), ct);
        }

        public Task<VideoTransformationMatrixResultDto> GetVideoTransformationMatrixAsync(System.Collections.Generic.IList<Guid> connectionPoints, Telvonex.ClientCommunication.Servers.ServerId serverId, CancellationToken ct)
        {
             // Forwarded unchanged apart from argument order, since the facade takes the server id
             // first.
             return liveViewFacade.GetVideoTransformationMatrixAsync(serverId, connectionPoints, ct);
        }
        #endregion

        #region Method private

        private void InvokeConfigurationSaved(EventArgs e)
        {
            // The delegate is copied to a local before the null check, so a handler removed
            // between the check and the call cannot lead to invoking null.
            var handler = Vmd2ConfigurationSaved;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        #endregion
    }
}
