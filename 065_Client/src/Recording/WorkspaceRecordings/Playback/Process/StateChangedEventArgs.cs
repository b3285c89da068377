using System;

namespace Client.Recording.WorkspaceRecordings.Playback.Process
{
    /// <summary>
    /// The arguments used for an <see cref="PlaybackClockDO.StateChanged"/> event.
    /// </summary>
    public class StateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The clock state at the moment the event was raised, Started or Paused.
        /// </summary>
        private PlaybackClockState state;

        public StateChangedEventArgs(PlaybackClockState state)
        {
            this.state = state;
        }

        public PlaybackClockState State
        {
            get { return state; }
        }
    }
}
