using Telvonex.Core.Threading;
using Client.Common.Cameras.Data;
using System;
using System.Collections.Generic;

namespace Client.Views.Scrubbing
{
    /// <summary>
    /// Scrubbing state for one tab.
    /// </summary>
    internal interface IScrubbingStateService
    {
        /// <summary>
        /// Fires when the stream position should be updated.
        /// </summary>
        event EventHandler UpdateStreamPositionRequested;

        /// <summary>
        /// Fires when the scrubbing state changed.
        /// </summary>
        event EventHandler<EventArgs<bool>> IsScrubbingChanged;

        /// <summary>
        /// Gets the flag whether the client is currently in scrubbing mode.
        /// </summary>
        bool IsScrubbing { get; }

        /// <summary>
        /// Set the tab id
        /// </summary>
        Guid TabId { get; set; }

        /// <summary>
        /// Resets the scrubbing state.
        /// </summary>
        void Clear();

        /// <summary>
        /// Scrubbing position, end of range and zoom factor.
        /// </summary>
        void UpdatePosition(DateTime pos, DateTime end, int zoomFactor);

        /// <summary>
        /// Starts scrubbing over the given cameras.
        /// </summary>
        void SetScrubbingStarted(IReadOnlyList<CameraModel> cameras);

        /// <summary>
        /// forceStop stops scrubbing regardless of the current state.
        /// </summary>
        void SetScrubbingStopped(bool forceStop = false);
    }
}
