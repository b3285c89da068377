using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Client.Common.Cameras.Data;
using WindowsClientApi.Video.MotionDetection;

namespace Client.Configuration.Rules.Controls.RecordingSettings.ObjectDetectionRecordSettings
{
    public partial class EnableObjectDetectionScenarioViewModel
    {
        /// <summary>
        /// Adds the object detection scenario on one camera; a communication failure counts as a failed addition.
        /// </summary>
        private async Task<ObjectDetectionResultCode> AddObjectDetectionAsync(CameraRecordModel camera, CancellationToken ct)
        {
            try
            {
                return await analyticscgFacade.AddObjectDetectionScenarioAsync(camera.Camera.ToCameraIdDto(), ct);
            }
            catch (CommunicationException ex)
            {
                Log.Warn(ex);
                return ObjectDetectionResultCode.Failure;
            }
        }

        /// <summary>
        /// True when the camera has an object detection scenario (its settings page can be opened); a communication
        /// failure counts as not configured.
        /// </summary>
        private async Task<bool> IsObjectDetectionConfiguredAsync(CameraRecordModel camera, CancellationToken ct)
        {
            try
            {
                return await analyticscgFacade.GetObjectDetectionSettingsUriSubPathAsync(camera.Camera.ToCameraIdDto(), ct) != null;
            }
            catch (CommunicationException ex)
            {
                Log.Warn(ex);
                return false;
            }
        }
    }
}
