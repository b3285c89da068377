using System;

namespace AcsCore.MediaFileFormat
{
    /// <summary>
    /// Keeps the video frame rate under <see cref="Limit"/> (frames per second) by letting a frame
    /// through only when at least 1/Limit seconds have passed since the last one let through. Only
    /// sync points are let through once frames have been dropped, so the next picture decodes.
    /// </summary>
    public class MediaFrameRateLimiter : IMediaFrameRateLimiter
    {
        private DateTime? latestIncludedTime;
        private bool hasExcludedSinceSyncPoint;

        public MediaFrameRateLimiter(double limit = 0)
        {
            this.Limit = limit;
        }

        /// <summary>
        /// Frames per second; 0 means no limit.
        /// </summary>
        public double Limit { get; set; }

        public bool IsFrameRateLimited => this.hasExcludedSinceSyncPoint;

        public void Include(DateTime timestamp, bool isSyncPoint)
        {
            if (isSyncPoint)
            {
                this.hasExcludedSinceSyncPoint = false;
            }

            this.latestIncludedTime = timestamp;
        }

        public void Exclude(DateTime timestamp, bool isSyncPoint)
        {
            this.hasExcludedSinceSyncPoint = true;
        }

        public bool ShouldInclude(DateTime timestamp, bool isSyncPoint)
        {
            if (this.Limit <= 0 || this.latestIncludedTime == null)
            {
                return true;
            }

            if (this.hasExcludedSinceSyncPoint && !isSyncPoint)
            {
                return false;
            }

            return (timestamp - this.latestIncludedTime.Value).TotalSeconds >= 1.0 / this.Limit;
        }

        public void Reset()
        {
            this.latestIncludedTime = null;
            this.hasExcludedSinceSyncPoint = false;
        }
    }
}
