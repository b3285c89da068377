/*
 * Looks up, for each requested time, the index frame header the reader lands on after seeking to
 * that time with BeforeOrAtStartTime, restricted to one major format. Every time seeks the reader
 * anew, so the order of the times does not change the results. A time with no match maps to null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.MediaExceptions;

namespace AcsCore.MediaFileFormat.Index
{
    public class IndexSearcher
    {
        private readonly IIndexFormatReader indexFormatReader;

        public IndexSearcher(IIndexFormatReader indexFormatReader)
        {
            this.indexFormatReader = indexFormatReader;
        }

        public IndexFrameHeader GetSyncPointFrame(MajorFormat majorFormat, DateTime time)
        {
            // A single time uses the same path and yields null when nothing is found.
            return GetMultipleSyncPointFrame(majorFormat, new List<DateTime> { time })[time];
        }

        public IDictionary<DateTime, IndexFrameHeader> GetMultipleSyncPointFrame(MajorFormat majorFormat, IReadOnlyList<DateTime> times)
        {
            var res = new Dictionary<DateTime, IndexFrameHeader>();
            // Duplicates are removed because Dictionary.Add throws on a repeated key.
            times = times.Distinct().ToList();

            foreach (var t in times)
            {
                try
                {
                    if (!indexFormatReader.Seek(t, StartPosition.BeforeOrAtStartTime, new[] { majorFormat }))
                    {
                        res.Add(t, null);
                        continue;
                    }

                    res.Add(t, indexFormatReader.Read());
                }
                catch (ParseMediaException)
                {
                    // A parse failure for one time maps that time to null and moves on; any other
                    // exception ends the whole lookup.
                    res.Add(t, null);
                    Log.Debug(FormattableString.Invariant($"Failed to find index header for time {t:O}"));
                }
            }

            return res;
        }
    }
}
