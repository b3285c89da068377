namespace AcsCore.MediaFileFormat
{
    using System;

    public interface IMediaFrameDataRateLimiter
    {
        /// <summary>
        /// Gets or sets the limit, below which the <see cref="ShouldInclude"/> property will be true.
        /// </summary>
        uint Limit { get; set; }

        /// <summary>
        /// Gets whether the current data rate is at the limit given by the <see cref="Limit"/> property.
        /// </summary>
        bool IsDataRateLimited { get; }

        /// <summary>
        /// Counts a frame of the given size and timestamp toward the data rate.
        /// </summary>
        void Include(DateTime timestamp, bool isSyncPoint, int size);
        /// <summary>
        /// Removes a frame previously counted from the data rate.
        /// </summary>
        void Exclude(DateTime timestamp, bool isSyncPoint, int size);
        /// <summary>
        /// Tells whether a frame of this size may be included without going over Limit.
        /// </summary>
        bool ShouldInclude(DateTime timestamp, bool isSyncPoint, int size);
        void Reset();
    }
}
