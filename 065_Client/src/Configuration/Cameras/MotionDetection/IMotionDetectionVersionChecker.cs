/*
 * Declares the asynchronous entry points that open the motion detection configuration dialog over
 * an owner window, for a list of cameras. Each camera is paired with its configuration page, which
 * may be null.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Client.Common.Cameras.Data;
using WindowsClientApi.Common;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.Video.MotionDetection;

namespace Client.Configuration.Cameras.MotionDetection
{
    public interface IMotionDetectionVersionChecker
    {
        Task<bool> OpenMotionDetectionConfigurationDialogAsync(IWindowWrapper owner, IReadOnlyList<(CameraModel cameraModel, IMotionDetectionConfigurationPageDto? motionDetectionConfigurationPageDto)> cameraAndMotionConfigurationPages, QualityLevel qualityLevel, CancellationToken ct = default);
        /// <summary>
        /// Same as the other overload, but without a quality level argument.
        /// </summary>
        Task<bool> OpenMotionDetectionConfigurationDialogAsync(IWindowWrapper owner, IReadOnlyList<(CameraModel cameraModel, IMotionDetectionConfigurationPageDto? motionDetectionConfigurationPageDto)> cameraAndMotionConfigurationPages, CancellationToken ct = default);
    }
}
