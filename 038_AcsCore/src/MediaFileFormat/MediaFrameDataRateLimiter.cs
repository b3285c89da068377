using System;

namespace AcsCore.MediaFileFormat
{
    /// <summary>
    /// Keeps the video data rate under <see cref="Limit"/> (bytes per second) by dropping whole
    /// groups of pictures: a sync point is let through only while the rate it gives stays under the
    /// limit, and the frames after a dropped sync point are dropped up to the next one.
    /// </summary>
    public class MediaFrameDataRateLimiter : IMediaFrameDataRateLimiter
    {
        private const double SmoothingFactor = 0.1;

        private readonly DataRateCalculator dataRateCalculator = new DataRateCalculator(SmoothingFactor);
        private bool isCurrentGroupExcluded;

        public MediaFrameDataRateLimiter(uint limit = 0)
        {
            this.Limit = limit;
        }

        /// <summary>
        /// Bytes per second; 0 means no limit.
        /// </summary>
        public uint Limit { get; set; }

        public bool IsDataRateLimited { get; private set; }

        public void Include(DateTime timestamp, bool isSyncPoint, int size)
        {
            if (isSyncPoint)
            {
                this.isCurrentGroupExcluded = false;
                this.IsDataRateLimited = false;
            }

            this.dataRateCalculator.Append(timestamp, size);
        }

        public void Exclude(DateTime timestamp, bool isSyncPoint, int size)
        {
            if (isSyncPoint)
            {
                this.isCurrentGroupExcluded = true;
                this.IsDataRateLimited = true;
            }
        }

        public bool ShouldInclude(DateTime timestamp, bool isSyncPoint, int size)
        {
            if (this.Limit == 0)
            {
                return true;
            }

            if (!isSyncPoint)
            {
                return !this.isCurrentGroupExcluded;
            }

            return this.dataRateCalculator.EvaluateAppend(timestamp, size) <= this.Limit;
        }

        public void Reset()
        {
            this.dataRateCalculator.Reset();
            this.isCurrentGroupExcluded = false;
            this.IsDataRateLimited = false;
        }
    }
}
