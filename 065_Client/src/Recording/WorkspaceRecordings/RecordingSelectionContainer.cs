using System;
using System.Collections.Generic;
using System.Linq;
using Client.Configuration.Cameras.ScheduledExport.Data;

namespace Client.Recording.WorkspaceRecordings
{
    /// <summary>
    /// The recordings of the cameras selected for playback, with the time to start at when one was
    /// chosen.
    /// </summary>
    public class RecordingSelectionContainer
    {
        /// <summary>
        /// Cameras played back at once (the recordings workspace's default playback stream count).
        /// </summary>
        public const int MaxCameraCount = 4;

        public RecordingSelectionContainer(IList<CameraRecordingsDO> recordings, DateTime? startTime = null)
        {
            Recordings = recordings ?? new List<CameraRecordingsDO>();
            IsPositionSet = startTime.HasValue;
            StartTime = startTime ?? DateTime.MinValue;
        }

        public IList<CameraRecordingsDO> Recordings { get; }

        public bool HasRecordings => Recordings.Count > 0;

        public bool HasMoreThanMaximumCameras => Recordings.Count > MaxCameraCount;

        public bool IsPositionSet { get; }

        public DateTime StartTime { get; }

        public DateTime StartPositionOfFirstRecording => Recordings.Min(recording => recording.FirstDateTime);

        public DateTime EndPositionOfLastRecording => Recordings.Max(recording => recording.LastDateTime);
    }
}
