/*
 * Carries a camera id and that camera's timeline events to event handlers; instant replay uses it
 * for events that start and end.
 */
using System;
using System.Collections.Generic;

namespace Client.Common.UI.Controls.TimeLine
{
    public class TimeLineEventArgs : EventArgs
    {
        public TimeLineEventArgs(CameraId cameraId, IEnumerable<EventModel> events)
        {
            CameraId = cameraId;
            Events = events;
        }

        public IEnumerable<EventModel> Events { get; }
        public CameraId CameraId { get; }
    }
}
