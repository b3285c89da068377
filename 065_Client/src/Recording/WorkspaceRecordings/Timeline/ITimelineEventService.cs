using Telvonex.Core.Threading;
using System;

namespace Client.Recording.WorkspaceRecordings.Timeline
{
    /// <summary>
    /// Service used for handling events related to the timeline
    /// </summary>
    public interface ITimelineEventService
    {
        /// <summary>
        /// Fires when the timeline has updated its position
        /// </summary>
        event EventHandler<EventArgs<DateTime>> TimeLinePositionUpdated;

        /// <summary>
        /// Notifies the system that a new position on the timeline has been selected
        /// </summary>
        /// <param name="position">New position on the timeline</param>
        void NotifyNewExistingTimeLinePosition(DateTime position);
    }
}
