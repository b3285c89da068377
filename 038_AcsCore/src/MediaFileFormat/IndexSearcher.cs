/*
 * Locates sections and frames in an index read through IIndexFormatReader. Section headers form a
 * chain linked by NextSectionOffset that ends at IndexFileFormatHandler.NoMoreSectionOffset. A
 * section's frame headers are linked by next and previous offsets and bounded by its StartTime and
 * StopTime; a dirty section instead ends where reading the next header fails. Every lookup walks
 * these chains linearly. Sync-point lookups split time into intervals between consecutive sync
 * frames and map each time to the interval that holds it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Diagnostics;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming;
using CA.Core.Extensions.System;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.Core.Logging;

namespace AcsCore.MediaFileFormat
{
    public class IndexSearcher
    {
        /// <summary>
        /// Pairs a sync-point frame with the half-open time range [start, stop) it covers. A null
        /// start widens the range to DateTime.MinValue, and a null stop widens it to
        /// DateTime.MaxValue.
        /// </summary>
        private class IndexFrameHeaderInterval
        {
            private readonly DateTime start;
            private readonly DateTime stop;

            public IndexFrameHeaderInterval(IndexFrameHeader header, DateTime? start, DateTime? stop)
            {
                Header = header;
                this.start = start ?? DateTime.MinValue;
                this.stop = stop ?? DateTime.MaxValue;
            }

            /// <summary>
            /// Null for the interval that lies before the first sync point.
            /// </summary>
            public IndexFrameHeader Header { get; }

            public IReadOnlyList<DateTime> GetOverlappingTimes(IReadOnlyList<DateTime> times)
            {
                return times
                    .Where(IsTimeWithinInterval)
                    .ToArray();
            }

            private bool IsTimeWithinInterval(DateTime time)
            {
                return start <= time && time < stop;
            }
        }

        private readonly IIndexFormatReader indexFormatReader;
        private readonly ILog log = Log.Create();

        public IndexSearcher(IIndexFormatReader indexFormatReader)
        {
            log.Debug("Constructing");
            this.indexFormatReader = indexFormatReader;
        }

        public IndexSectionHeader GetFirstSectionHeader()
        {
            log.Debug("Get first section header");
            long sectionOffset = indexFormatReader.FirstSectionHeaderOffset;
            if (sectionOffset == IndexFileFormatHandler.NoMoreSectionOffset)
            {
                return null;
            }

            return indexFormatReader.GetSectionHeader(sectionOffset);
        }

        /// <summary>
        /// Reads every section header in the chain and keeps the last one. Returns null when the
        /// chain is empty.
        /// </summary>
        public IndexSectionHeader GetLastSectionHeader()
        {
            log.Debug("Get last section header");

            long sectionOffset = indexFormatReader.FirstSectionHeaderOffset;
            IndexSectionHeader sectionHeader = null;
            while (sectionOffset != IndexFileFormatHandler.NoMoreSectionOffset)
            {
                sectionHeader = indexFormatReader.GetSectionHeader(sectionOffset);
                sectionOffset = sectionHeader.NextSectionOffset;
            }

            return sectionHeader;
        }

        /// <summary>
        /// The walk stops at the first section that starts after time, which relies on sections
        /// being in ascending start order. Example: sections 10–20 and 30–40 with time 25. The
        /// first fails because its StopTime 20 is before 25 and it is not dirty; the second starts
        /// after 25, so the result is null.
        /// </summary>
        public IndexSectionHeader GetSectionHeader(DateTime time)
        {
            log.Debug("Get section header for {0}", time.ToDetailedString());

            long sectionOffset = indexFormatReader.FirstSectionHeaderOffset;
            while (sectionOffset != IndexFileFormatHandler.NoMoreSectionOffset)
            {
                IndexSectionHeader indexSectionHeader = indexFormatReader.GetSectionHeader(sectionOffset);

                if (indexSectionHeader.StartTime > time)
                {
                    return null;
                }

                if ((indexSectionHeader.StartTime <= time) && (indexSectionHeader.StopTime >= time || indexSectionHeader.IsDirty))
                {
                    return indexSectionHeader;
                }

                sectionOffset = indexSectionHeader.NextSectionOffset;
            }

            return null;
        }

        /// <summary>
        /// Any time inside the section finds its key, because the intervals cover everything below
        /// DateTime.MaxValue. The value is null when the time falls before the first sync point.
        /// </summary>
        public IndexFrameHeader GetSyncPointFrame(IndexSectionHeader sectionHeader, MajorFormat majorFormat, DateTime time)
        {
            return GetMultipleSyncPointFrame(sectionHeader, majorFormat, new List<DateTime> { time })[time];
        }

        /// <summary>
        /// Times are deduplicated first because Dictionary.Add throws on a duplicate key. Since the
        /// intervals are disjoint, each time is then added once. An empty times list makes Min
        /// throw. Example: sync frames at 5 and 12, times 3, 7, 12 and 20. Time 3 maps to null, 7
        /// to the frame at 5, and 12 and 20 to the frame at 12.
        /// </summary>
        public IDictionary<DateTime, IndexFrameHeader> GetMultipleSyncPointFrame(IndexSectionHeader sectionHeader, MajorFormat majorFormat, IReadOnlyList<DateTime> times)
        {
            Parameter.RequiresNotNull(sectionHeader, nameof(sectionHeader));

            log.Debug("GetMultipleSyncPointFrame");

            VerifyTimestampsWithinSectionHeader(sectionHeader, times);

            var result = new Dictionary<DateTime, IndexFrameHeader>();
            times = times.Distinct().ToList();

            foreach (var header in GetAllSyncPointFrameHeaderIntervals(sectionHeader, majorFormat))
            {
                foreach (var time in header.GetOverlappingTimes(times))
                {
                    result.Add(time, header.Header);
                }

                // The intervals are produced lazily, so stopping here leaves the remaining frame
                // headers unread.
                if (result.Count == times.Count)
                {
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the first sync point of the format strictly after time, or null. Time must lie
        /// inside the section, though a dirty section also accepts times after its StopTime.
        /// </summary>
        public IndexFrameHeader GetNextSyncPointFrame(IndexSectionHeader sectionHeader, MajorFormat majorFormat, DateTime time)
        {
            Parameter.RequiresNotNull(sectionHeader, "sectionHeader");
            log.Debug("GetNextSyncPointFrame");

            if (time < sectionHeader.StartTime || (time > sectionHeader.StopTime && !sectionHeader.IsDirty))
            {
                string exceptionMessage = string.Format(System.Globalization.CultureInfo.InvariantCulture, "time ({0}) must be within sectionHeader interval ({1} - {2})", time, sectionHeader.StartTime, sectionHeader.StopTime);
                throw new ArgumentOutOfRangeException("time", time, exceptionMessage);
            }

            return GetAllFrameHeaders(sectionHeader).FirstOrDefault(frameHeader => frameHeader.Time > time && frameHeader.MajorFormat == majorFormat && frameHeader.IsSyncPoint);
        }

        public IndexFrameHeader GetNextFrame(IndexSectionHeader sectionHeader, IndexFrameHeader frameHeader)
        {
            Parameter.RequiresNotNull(sectionHeader, "sectionHeader");
            Parameter.RequiresNotNull(frameHeader, "frameHeader");

            // A frame at StopTime is the section's last frame.
            if (frameHeader.Time == sectionHeader.StopTime)
            {
                return null;
            }

            try
            {
                return indexFormatReader.GetFrameHeader(frameHeader.NextFrameOffset);
            }
            catch (ParseMediaException) when (sectionHeader.IsDirty)
            {
                // A dirty section's frames run to the end of the index data.
                return null;
            }
        }

        public IndexFrameHeader GetPreviousFrame(IndexSectionHeader sectionHeader, IndexFrameHeader frameHeader)
        {
            Parameter.RequiresNotNull(sectionHeader, "sectionHeader");
            Parameter.RequiresNotNull(frameHeader, "frameHeader");

            // A frame at StartTime is the section's first frame.
            if (frameHeader.Time == sectionHeader.StartTime)
            {
                return null;
            }

            return indexFormatReader.GetFrameHeader(frameHeader.PreviousFrameOffset);
        }

        /// <summary>
        /// Applies GetNextFrame's end rules at each skipped frame. It never returns the starting
        /// frame itself, and returns null when no later frame of the format exists in the section.
        /// </summary>
        public IndexFrameHeader GetNextFrame(IndexSectionHeader sectionHeader, IndexFrameHeader frameHeader, MajorFormat majorFormat)
        {
            Parameter.RequiresNotNull(sectionHeader, "sectionHeader");
            Parameter.RequiresNotNull(frameHeader, "frameHeader");

            IndexFrameHeader indexFrameHeader = frameHeader;

            do
            {
                if (indexFrameHeader.Time == sectionHeader.StopTime)
                {
                    return null;
                }

                try
                {
                    indexFrameHeader = indexFormatReader.GetFrameHeader(indexFrameHeader.NextFrameOffset);
                }
                catch (ParseMediaException) when (sectionHeader.IsDirty)
                {
                    // A dirty section's frames run to the end of the index data.
                    return null;
                }
            }
            while (indexFrameHeader.MajorFormat != majorFormat);

            return indexFrameHeader;
        }

        /// <summary>
        /// Reads forward from the first frame until one reaches StopTime. The first frame is always
        /// read.
        /// </summary>
        public IndexFrameHeader GetLastFrame(IndexSectionHeader sectionHeader)
        {
            long itemOffsetNext = sectionHeader.FrameHeadersOffset;
            IndexFrameHeader indexItemHeader;
            do
            {
                indexItemHeader = indexFormatReader.GetFrameHeader(itemOffsetNext);
                itemOffsetNext = indexItemHeader.NextFrameOffset;

            }
            while (indexItemHeader.Time < sectionHeader.StopTime);

            return indexItemHeader;
        }

        /// <summary>
        /// Only the earliest and latest times are checked. Failures throw GeneralMediaException,
        /// whereas GetNextSyncPointFrame throws ArgumentOutOfRangeException.
        /// </summary>
        private void VerifyTimestampsWithinSectionHeader(IndexSectionHeader sectionHeader, IReadOnlyList<DateTime> times)
        {
            var firstTime = times.Min();
            var lastTime = times.Max();

            if (firstTime < sectionHeader.StartTime)
            {
                var message = $"First time ({firstTime}) must be within sectionHeader interval ({sectionHeader.StartTime} - {sectionHeader.StopTime})";
                throw new GeneralMediaException(message
                    .ToInvariant());
            }

            if (lastTime > sectionHeader.StopTime && !sectionHeader.IsDirty)
            {
                var message = $"Last time ({lastTime}) must be within sectionHeader interval ({sectionHeader.StartTime} - {sectionHeader.StopTime})";
                throw new GeneralMediaException(message
                    .ToInvariant());
            }
        }

        /// <summary>
        /// Only sync frames of the given format count. The result has one more interval than there
        /// are such frames. Example: sync frames at 5 and 12 give [Min,5) with a null header,
        /// [5,12) with the frame at 5, and [12,Max) with the frame at 12.
        /// </summary>
        private IEnumerable<IndexFrameHeaderInterval> GetAllSyncPointFrameHeaderIntervals(IndexSectionHeader sectionHeader, MajorFormat majorFormat)
        {
            IndexFrameHeader previous = null;

            foreach (var next in GetAllFrameHeaders(sectionHeader).Where(x => x.IsSyncPoint).Where(x => x.MajorFormat == majorFormat))
            {
                yield return new IndexFrameHeaderInterval(previous, previous?.Time, next.Time);
                previous = next;
            }

            yield return new IndexFrameHeaderInterval(previous, previous?.Time, null);
        }

        /// <summary>
        /// Yields frames lazily from the first frame of the section. The first frame is always
        /// yielded, and the frame that reaches StopTime is yielded as the last one. A dirty section
        /// ends with the last frame header that can be read.
        /// </summary>
        private IEnumerable<IndexFrameHeader> GetAllFrameHeaders(IndexSectionHeader sectionHeader)
        {
            IndexFrameHeader frameHeader = indexFormatReader.GetFrameHeader(sectionHeader.FrameHeadersOffset);
            yield return frameHeader;

            // A dirty section's StopTime is not kept up to date, and the writer marks no end of
            // its frames: they run to the end of the index data, where reading the next header
            // fails.
            while (frameHeader.Time < sectionHeader.StopTime || sectionHeader.IsDirty)
            {
                try
                {
                    frameHeader = indexFormatReader.GetFrameHeader(frameHeader.NextFrameOffset);
                }
                catch (ParseMediaException) when (sectionHeader.IsDirty)
                {
                    yield break;
                }

                yield return frameHeader;
            }
        }
    }
}
