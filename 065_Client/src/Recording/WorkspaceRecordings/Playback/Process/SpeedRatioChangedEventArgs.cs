/*
 * Carries the new ratio from PlaybackClockDO.SpeedRatio, which raises SpeedRatioChanged only when
 * the value actually changes.
 */
using System;

namespace Client.Recording.WorkspaceRecordings.Playback.Process
{
    public class SpeedRatioChangedEventArgs : EventArgs
    {
        private double speedRatio;

        public SpeedRatioChangedEventArgs(double speedRatio)
        {
            this.speedRatio = speedRatio;
        }

        public double SpeedRatio
        {
            get { return speedRatio; }
        }
    }
}
