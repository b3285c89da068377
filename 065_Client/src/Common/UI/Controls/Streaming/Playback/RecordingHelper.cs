/*
 * Chooses one recording out of several for a requested quality level. The public extension filters
 * by quality, then hands each candidate list to a private tie-breaker. The tie-breaker prefers a
 * recording whose extended id is a local-database id, and otherwise takes the list's first entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Client.Common.UI.Controls.TimeLine;
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Common.UI.Controls.Streaming.Playback
{
    public static class RecordingHelper
    {
        /// <summary>
        /// Picks a recording in this order: exact quality match, else the newest recording with no
        /// quality level, else the nearest quality level. Empty input returns null.
        /// </summary>
        public static RecordingModel GetBestRecordingOrDefault(this IReadOnlyList<RecordingModel>? recordings, QualityLevel requestedQuality)
        {
            // None is refused as a request because None is the value that marks recordings without
            // a quality level below.
            Parameter.Requires(requestedQuality != QualityLevel.None);

            if (recordings.IsEmpty())
            {
                return null;
            }

            var recordingsWithMatchingLevel = recordings.Where(r => r.QualityLevel == requestedQuality).ToList();
            var exactMatching = GetBestMatchOrDefault(recordingsWithMatchingLevel);
            if (exactMatching != null)
            {
                return exactMatching;
            }

            if (recordings.Any(r => r.QualityLevel == QualityLevel.None))
            {
                return recordings.Where(r => r.QualityLevel == QualityLevel.None).OrderByDescending(r => r.Start).FirstOrDefault();
            }

            // Groups by distance from the requested level, keeps the nearest group, then picks its
            // lowest level. For example, a request at level 3 with recordings only at 2 and 4
            // gives distance 1 for both, so level 2 wins.
            return recordings.GroupBy(r => Math.Abs((int)r.QualityLevel - (int)requestedQuality)).OrderBy(g => g.Key).First()
                             .GroupBy(g => g.QualityLevel).OrderBy(g => g.Key).First()
                             .ToList()
                             .GetBestMatchOrDefault();
        }

        private static RecordingModel GetBestMatchOrDefault(this List<RecordingModel> qualityMatches)
        {
            if (qualityMatches.IsEmpty())
            {
                return null;
            }

            // Among recordings of one level, a local-database recording wins; otherwise the first
            // in input order is returned.
            var bestRecordingOrDefault = qualityMatches.FirstOrDefault(r => r.ExtendedRecordingId is LocalDbExtendedRecordingId);
            if (bestRecordingOrDefault != null)
            {
                return bestRecordingOrDefault;
            }

            return qualityMatches.First();
        }
    }
}
