namespace Client.Recording.StreamBuffer.Private.DiskBuffering
{
    using System;
    using System.Collections.Generic;
    using Telvonex.Core.Contracts;

    /// <summary>
    /// Separates the recording into segments based on time.
    /// </summary>
    public class TimeSegments : ITimeSegments
    {
        private readonly DateTime startTime;
        private readonly DateTime stopTime;
        private readonly TimeSpan segmentLength;
        private readonly List<DateTime> startTimeList;
        private int? currentBufferingSegmentIndex;

        /// <summary>
        /// Initializes a new instance of the <see cref="TimeSegments"/> class.
        /// </summary>
        /// <param name="startTime">The start time of the recording to be segmented.</param>
        /// <param name="stopTime">The stop time of the recording to be segmented.</param>
        /// <param name="segmentLength">The length of each segment.</param>
        public TimeSegments(DateTime startTime, DateTime stopTime, TimeSpan segmentLength)
        {
            this.startTime = startTime;
            this.stopTime = stopTime;
            this.segmentLength = segmentLength;

            // A segment range half the size of the segment length, before the stop time, will
            // not include the stop time in the recording.
            // Since the stop should not be included the stop time is substracted with the above
            // mentioned extra space.
            var subtrahend = TimeSpan.FromTicks(segmentLength.Ticks / 2);

            var startTimeCursor = startTime;
            this.startTimeList = new List<DateTime>();
            // The do-while always adds at least one segment, even when stopTime is at or before
            // startTime. A zero length would loop forever.
            do
            {
                this.startTimeList.Add(startTimeCursor);
                startTimeCursor = startTimeCursor.Add(segmentLength);
            }
            while (startTimeCursor < stopTime - subtrahend);
        }

        /// <summary>
        /// Gets or sets the segment index of the current buffering segment.
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException">The index is invalid.</exception>
        public int? CurrentBufferingIndex
        {
            get
            {
                return this.currentBufferingSegmentIndex;
            }

            set
            {
                // Null clears the current index and is always allowed.
                if (value.HasValue && !this.IsWithinRange(value.Value))
                {
                    throw new ArgumentOutOfRangeException("value", value, "The index is invalid.");
                }

                this.currentBufferingSegmentIndex = value;
            }
        }
       
        /// <summary>
        /// Gets the count of buffer files needed for the recording to play back.
        /// </summary>
        public int Count
        {
            get
            {
                return this.startTimeList.Count;
            }
        }

        /// <summary>
        /// Gets an index between 0 and Length representing the segement that position belongs in.
        /// </summary>
        /// <param name="position">The position in the recording.</param>
        /// <returns>The segment index.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">The position is out of range.</exception>
        public int GetSegmentIndex(DateTime position)
        {
            if (position < this.startTime || position > this.stopTime)
            {
                throw new ArgumentOutOfRangeException("position", position, "The position was out of range.");
            }

            var difference = position - this.startTime;
            // Capped at the last index, since the last segment can be up to one and a half
            // segments long. Example: 10 s segments over 35 s, position 34 s gives 3, capped to 2.
            return Math.Min((int)(difference.Ticks / this.segmentLength.Ticks), this.Count - 1);
        }

        /// <summary>
        /// Gets the start time of the recording for the segment with the specified index.
        /// </summary>
        /// <param name="index">The segment index.</param>
        /// <returns>The start time of the segment.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">The index is invalid.</exception>
        public DateTime GetSegmentStartTime(int index)
        {
            if (!this.IsWithinRange(index))
            {
                throw new ArgumentOutOfRangeException("index", index, "The index is invalid.");                
            }

            return this.startTimeList[index];
        }

        /// <summary>
        /// Determines whether the specified index is within range.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>
        ///   <c>true</c> if the specified index is within range; otherwise, <c>false</c>.
        /// </returns>
        private bool IsWithinRange(int index)
        {
            return index >= 0 && index < this.startTimeList.Count;
        }
    }
}
