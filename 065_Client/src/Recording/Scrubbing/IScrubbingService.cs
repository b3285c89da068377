using System;
using System.Collections.Generic;

using Client.Common;
using Client.Common.Cameras.Data;
using Client.Configuration.Cameras.ScheduledExport.Data;

using JetBrains.Annotations;
using Client.Configuration.Cameras.ScheduledExport.Data;



namespace Client.Recording.Scrubbing
{
    /// <summary>
    /// Scrubbing for a list of cameras.
    /// </summary>
    [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    public interface IScrubbingService
    {
        /// <summary>
        /// Raised with frames that are not yet decoded.
        /// </summary>
        event EventHandler<EncodedScrubbingFrameEventArgs> EncodedScrubbingFrameChanged;
        event EventHandler<ScrubbingStateEventArgs> ScrubbingStateChanged;
        /// <remarks>
        /// This event cannot be used by all existing clients since they access to decoded images through referred bitmap.
        /// These are not thread safe.
        /// It can only be used by clients that are called from WPF threads.
        /// </remarks>
        event EventHandler<ScrubbingFrameEventArgs> ScrubbingFrameChanged;

        /// <summary>
        /// decode false leaves decoding to the caller.
        /// </summary>
        void StartScrubbing(IList<CameraId> cameras, bool decode = true);
        void StopScrubbing();
        /// <summary>
        /// position null means no frame is requested.
        /// </summary>
        void UpdateFrame(DateTime? position, IList<CameraRecordingsDO> cameraRecordings, bool useDeltaFrames);

        /// <summary>
        /// Fetches the frame at pos, with end limiting the range.
        /// </summary>
        void UpdateFrame(DateTime pos, DateTime end, IReadOnlyList<CameraModel> cameras, bool useDeltaFrames);
    }
}
