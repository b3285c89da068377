using System;
using System.Collections.Generic;
using System.Linq;
using Client.Common.Cameras.Data;
using Client.Common.UI.Controls.Streaming.CameraStream;
using Client.Common.UI.UIHelpers;
using WindowsClientApi.Common;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;

namespace Client.Common.UI.Controls.TimeLine
{
    /// <summary>
    /// Carries one camera's recordings and events for the current page, plus the position that
    /// triggered the load.
    /// </summary>
    public class TimelineEventArgs : EventArgs
    {
        public TimelineEventArgs(
            CameraModel camera,
            IReadOnlyList<RecordingModel> recordings,
            IReadOnlyList<EventModel> events,
            DateTime triggerPosition, bool forceReconnection = false)
        {
            Camera = camera;
            Recordings = recordings;
            Events = events;
            TriggerPosition = triggerPosition;
            ForceReconnection = forceReconnection;
        }

        /// <summary>
        /// Gets the events within the timeline page range.
        /// </summary>
        public IReadOnlyList<EventModel> Events { get; }

        /// <summary>
        /// Gets the segments within the timeline page range.
        /// </summary>
        public IReadOnlyList<RecordingModel> Recordings { get; }

        /// <summary>
        /// Gets the camera
        /// </summary>
        public CameraModel Camera { get; }

        /// <summary>
        /// Gets the trigger position
        /// </summary>
        public DateTime TriggerPosition { get; }

        /// <summary>
        /// Gets or sets if this event is triggered from position change.
        /// Do not set this field from outside
        /// </summary>
        public bool IsTriggeredFromPositionChange { get; set; }

        /// <summary>
        /// Fixed at construction and false when the caller omits it. Unlike
        /// IsTriggeredFromPositionChange, it cannot be changed afterwards.
        /// </summary>
        public bool ForceReconnection { get; }
    }
}
