using System;
using System.Collections.Generic;
using System.Windows;
using Client.Common.Cameras.Data;

namespace Client.Recordings.Scrubbing
{
    /// <summary>
    /// Scrubbing shared by all cameras in one tab, where every call is keyed by tabId.
    /// </summary>
    public interface IAggregatedScrubbingService
    {
        /// <summary>
        /// Registers a camera to be a part of a scrubbing action
        /// </summary>
        /// <returns>The key associated with the registered camera</returns>
        Guid Register(CameraModel camera, bool isExpanded, Action<EncodedScrubbingFrameEventArgs> action, Guid tabId);

        /// <summary>
        /// Unregisters the camera with the given key
        /// </summary>
        void Unregister(Guid key, Guid tabId);

        /// <summary>
        /// Informs the service that the Is Expanded or Is Selected value of the camera
        /// with the given key has changed to the provided value
        /// </summary>
        void SetIsExpanded(Guid key, Guid tabId, bool isExpanded);

        /// <summary>
        /// Starts scrubbing frames for the given cameras
        /// </summary>
        void StartScrubbing(IReadOnlyList<CameraModel> cameras, Guid tabId);

        /// <summary>
        /// Stops all scrubbing
        /// </summary>
        void StopScrubbing(Guid tabId);

        /// <summary>
        /// Updates the scrubbing frame displayed using the provided parameters
        /// </summary>
        void UpdateFrame(DateTime pos, DateTime end, int zoomFactor, IReadOnlyCollection<CameraModel> camerasToIgnore,
            IReadOnlyCollection<CameraModel> hiddenCameras, Guid tabId);

        /// <summary>
        /// Changes if we should scrub cameras with their overlays or not
        /// </summary>
        void SetShowOverlays(Guid scrubbingKey, Guid tabId, bool showOverlays);

        /// <summary>
        /// Event for when the aggregated state of scrubbing changes.
        /// </summary>
        event EventHandler<ScrubbingStateEventArgs> ScrubbingStateChanged;
    }
}
