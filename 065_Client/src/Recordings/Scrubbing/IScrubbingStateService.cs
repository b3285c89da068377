using System;
using System.Collections.Generic;
using System.Windows;
using Telvonex.Core.Threading;
using Client.Common.Cameras.Data;

namespace Client.Recordings.Scrubbing
{
    /// <summary>
    /// Scrubbing state for the panel whose tab is set in TabId.
    /// </summary>
    public interface IScrubbingStateService
    {
        /// <summary>
        /// Whether we're in scrub mode now
        /// </summary>
        bool IsScrubbing { get; }

        /// <summary>
        /// The tab ID associated with the scrubbing panel
        /// </summary>
        Guid TabId { set; get; }

        /// <summary>
        /// Clear all state, stop scrubbing
        /// </summary>
        void Clear();

        /// <summary>
        /// Update the view and scrubbing to the given time
        /// </summary>
        void UpdatePosition(DateTime pos, DateTime end, int zoomFactor, IReadOnlyCollection<CameraModel> camerasToIgnore, IReadOnlyCollection<CameraModel> hiddenCameras);

        /// <summary>
        /// Starts showing scrubbing frames by registering cameras, then starting to scrub
        /// Note that this will overwrite any scrubbing panels from normal scrubbing, so
        /// any double clicking will still result in a double click action happening
        /// </summary>
        void StartShowingScrubbingFrames(IReadOnlyList<CameraModel> cameras);

        /// <summary>
        /// Stop showing scrubbing frames, resuming normal scrubbing
        /// </summary>
        void StopShowingScrubbingFrames();

        /// <summary>
        /// Event for when the show scrubbing frames state has changed
        /// </summary>
        event EventHandler<EventArgs<bool>> ShowScrubbingFramesChanged;
    }
}
