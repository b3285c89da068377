/*
 * Static helpers for export requests. They turn non-snapshot export requests into recording
 * models, either over the requested span or over the extended span. They also measure a request's
 * duration and decide whether a cropped event still matches a request, using a relative tolerance
 * for long spans and a fixed allowance for short ones. The remaining helpers test time ranges for
 * overlap and containment, and check whether a frame size and rate fit the H264 macroblock limits.
 */
using System.Collections.Generic;
using System.Linq;

using Client.Common.UI.Controls.TimeLine;

namespace Client.Recordings.Data
{
    public static class ExportRequestHelper
    {
        /// <summary>
        /// Fraction of a long export that may be lost to padding. Together with the 15-second
        /// allowance it sets the switch point at 15 / 0.1 = 150 seconds.
        /// </summary>
        private static double exportPaddingTolerance = 0.1;
        private static double minimumPaddingInSeconds = 15;

        public static IReadOnlyList<RecordingModel> ToRecordings(
            this IEnumerable<ExportRequestModel> requests)
        {
            // Snapshot requests have no recording span, so they are dropped. The list is
            // materialized, so callers get a fixed result.
            return requests
                .Where(r => !r.IsSnapshot)
                .Select(ToRecording).ToList();
        }

        public static RecordingModel ToRecording(
            ExportRequestModel r)
        {
            // The requested Start/End become the visible range, and the extended bounds are passed
            // separately. QualityLevel and ExtendedEnd must have values, or .Value throws
            // InvalidOperationException.
            return new RecordingModel(
                r.Camera,
                r.Recording.ExtendedRecordingId.InternalValue,
                r.QualityLevel.Value,
                r.Recording?.VideoTrackDto,
                r.AudioTrackDto,
                r.Start,
                r.End,
                r.ExtendedStart,
                r.ExtendedEnd.Value,
                false);
        }

        public static RecordingModel ToExtendedRecording(
            this ExportRequestModel r)
        {
            // Uses the extended bounds as the visible range too, and passes no video track.
            return new RecordingModel(
                r.Camera,
                r.Recording.ExtendedRecordingId.InternalValue,
                r.QualityLevel.Value,
                null,
                r.AudioTrackDto,
                r.ExtendedStart,
                r.ExtendedEnd,
                r.ExtendedStart,
                r.ExtendedEnd.Value,
                false);
        }

        public static TimeSpan DurationOf(
            DateTime start,
            DateTime? end)
        {
            // An open end or a span of zero or less (end at or before start) counts as zero
            // length.
            if (end is null || end - start <= TimeSpan.Zero)
            {
                return TimeSpan.Zero;
            }
            return end.Value - start;
        }

        public static bool IsMatchingCroppedEvent(
            this ExportRequestModel r,
            EventModel e)
        {
            // An event with no start never matches.
            if (e.Start is null)
            {
                return false;
            }

            var requestDuration = DurationOf(r.Start, r.End);
            var croppedEventDuration = e.Duration;

            return IsMatchingCroppedEventDuration(requestDuration, croppedEventDuration);
        }

        // The export process pads a bit from after start or before end of recording if they are too close
        // An event is marked as cropped even if 1 frame at start and end is removed, so calculation is done with padding tolerance for longer exports and padding in seconds for short exports
        public static bool IsMatchingCroppedEventDuration(
            TimeSpan requestDuration,
            TimeSpan croppedEventDuration)
        {
            // Example: a 300 s request exceeds 150 s, so the event needs at least 300 × 0.9 = 270
            // s. A 60 s request uses the fixed rule, so the event needs at least 45 s.
            if (requestDuration > TimeSpan.FromSeconds(minimumPaddingInSeconds / exportPaddingTolerance))
            {
                return TimeSpan.FromMilliseconds(requestDuration.TotalMilliseconds * (1 - exportPaddingTolerance)) <= croppedEventDuration;
            }
            else
            {
                // An event longer than the request gives a negative difference and therefore also
                // matches.
                return requestDuration - croppedEventDuration <= TimeSpan.FromSeconds(minimumPaddingInSeconds);
            }
        }

        public static bool IsInsideRange(
            this TimelineIcon i,
            DateTime start,
            DateTime end)
        {
            // A point icon is passed as a zero-length range, so it counts as inside when start <=
            // Position < end.
            return IsOverlappingRange(i.Position, i.Position, start, end);
        }

        public static bool IsOverlappingRange(
            this RecordingEventModelBase e,
            DateTime start,
            DateTime? end)
        {
            return IsOverlappingRange(e.StartInPage, e.EndInPage, start, end);
        }

        public static bool IsOverlappingRange(
            DateTime start,
            DateTime end,
            DateTime left,
            DateTime? right)
        {
            if (right == null)
            {
                return end > left;
            }

            // Overlap holds when the range starts before left and ends after it, or when it starts
            // in [left, right). Ranges that only touch at an end do not count. With no right
            // bound, only end > left matters.
            return start < left && end > left || start >= left && start < right.Value;
        }

        public static bool IsRangeInside(
            this RecordingModel r,
            DateTime start,
            DateTime end)
        {
            // Checks whether the given span lies within the recording's page range, with both ends
            // inclusive.
            return IsInsideRange(start, end, r.StartInPage, r.EndInPage);
        }

        public static bool IsInsideRange(
            DateTime start,
            DateTime end,
            DateTime left,
            DateTime right)
        {
            return left <= start && right >= end;
        }

        public static bool CanBeEncodedWithOpenH264(
            int width,
            int height,
            double frameRate)
        {
            // Max macroblocks (16x16) number for H264 should be 36864
            // Max macroblocks for second for H264 should be 2073600
            var mb = (width * height) / 256d;
            // 1920×1080 is 8100 blocks, and at 30 fps that is 243000 per second, which passes.
            // 4096×2304 is exactly 36864 blocks and passes at 30 fps (1105920), but fails at 60
            // fps (2211840).
            return (mb <= 36864) && (mb * frameRate <= 2073600);
        }
    }
}
