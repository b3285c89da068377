using Client.Configuration.Cameras.ScheduledExport.Data;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Client.Recording.WorkspaceRecordings.SmartSearch.Private.Video
{
    /// <summary>
    /// Searches added recordings for motion with the assigned MotionDetector; disposable.
    /// </summary>
    public interface IRecordingMotionSearcher : IDisposable
    {
        /// <summary>
        /// Sets the <see cref="IMotionDetector"/> for this object.
        /// </summary>
        IMotionDetector MotionDetector { get; set; }
        /// <summary>
        /// Raises results and progress while SearchAsync runs.
        /// </summary>
        event EventHandler<MotionSearchResultEventArgs> MotionSearchEvent;
        event EventHandler<MotionSearchProgressEventArgs> MotionSearchProgressEvent;

        /// <summary>
        /// Adds recordings to be searched for motions.
        /// </summary>
        /// <param name="recording">The recording to be searched for motion.</param>
        void AddRecording(RecordingViewModel recording);

        /// <summary>
        /// Searches for motion in all recordings added with <see cref="AddRecording"/> with a startposition as close to <paramref name="startPosition"/> as possible.
        /// </summary>
        /// <param name="startPosition">The start position to want to start the search at.</param>
        Task SearchAsync(DateTime startPosition, CancellationToken ct);
        /// <summary>
        /// Clears all recordings and pre-calculated data.
        /// </summary>
        void Clear();
        /// <summary>
        /// Stops the current search
        /// </summary>
        void Stop();
    }
}
