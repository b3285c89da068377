namespace AcsCore.MediaFileFormat
{
    using System;

    public interface IMediaFrameRateLimiter
    {
        /// <summary>
        /// Gets or sets the limit, below which the <see cref="ShouldInclude"/> property will be true.
        /// </summary>
        double Limit { get; set; }

        /// <summary>
        /// Gets whether the current data rate is at the limit given by the <see cref="Limit"/> property.
        /// </summary>
        bool IsFrameRateLimited { get; }

        /// <summary>
        /// Counts a frame at this timestamp toward the frame rate.
        /// </summary>
        void Include(DateTime timestamp, bool isSyncPoint);
        /// <summary>
        /// Removes a frame previously counted from the frame rate.
        /// </summary>
        void Exclude(DateTime timestamp, bool isSyncPoint);
        /// <summary>
        /// Tells whether a frame at this timestamp may be included without going over Limit.
        /// </summary>
        bool ShouldInclude(DateTime timestamp, bool isSyncPoint);
        void Reset();
    }
}
