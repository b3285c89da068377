/*
 * Carries one PlaybackClockDO.Tick: the UTC clock position, whether it continues playback or marks
 * a jump, and the schedule entries reached.
 */
using System;
using System.Collections.Generic;
using Telvonex.Core.Contracts;
using Client.Common;

namespace Client.Recording.WorkspaceRecordings.Playback.Process
{
    /// <summary>
    /// The arguments used for an <see cref="PlaybackClockDO.Tick"/> event.
    /// </summary>
    public class TickEventArgs : EventArgs
    {
        /// <summary>
        /// False for ticks from SetPosition and from Start's replay of pending recordings; true for
        /// ticks from the timer and from the end of buffering.
        /// </summary>
        private bool isContinuous;
        private DateTime position;
        /// <summary>
        /// Null when ticks only repeat the position, such as while paused, buffering or at the end;
        /// an empty list when playing reached no new entry.
        /// </summary>
        private IList<ScheduledRecording> recordings;

        public TickEventArgs(DateTime position, bool isContinuous, IList<ScheduledRecording> recordings)
        {
            // A position not marked UTC is rejected.
            Parameter.Requires(position.IsUtc());
            this.position = position;
            this.isContinuous = isContinuous;
            this.recordings = recordings;
        }

        public DateTime Position
        {
            get { return position; }
        }

        public bool IsContinuous
        {
            get { return isContinuous; }
        }

        public IList<ScheduledRecording> Recordings
        {
            get { return recordings; }
        }
    }
}
