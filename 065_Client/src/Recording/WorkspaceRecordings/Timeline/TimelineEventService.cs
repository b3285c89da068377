/*
 * Broadcasts timeline positions: NotifyNewExistingTimeLinePosition wraps the time in EventArgs and
 * raises TimeLinePositionUpdated synchronously on the caller's thread, or does nothing when there
 * are no subscribers.
 */
using System;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Threading;

namespace Client.Recording.WorkspaceRecordings.Timeline
{
    [SingleInstance]
    public class TimelineEventService : ITimelineEventService
    {
        public event EventHandler<EventArgs<DateTime>> TimeLinePositionUpdated;

        public void NotifyNewExistingTimeLinePosition(DateTime position)
        {
            OnTimeLinePositionUpdated(new EventArgs<DateTime>(position));
        }

        protected virtual void OnTimeLinePositionUpdated(EventArgs<DateTime> e)
        {
            RaiseEvent(TimeLinePositionUpdated, e);
        }

        /// <summary>
        /// The handler arrives as a parameter, so the null check and the call use the same delegate
        /// snapshot.
        /// </summary>
        private void RaiseEvent<T>(EventHandler<T> handler, T e) where T : System.EventArgs
        {
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
