/*
 * Collects playback progress reported for recordings and derives one playback instant from it.
 * When any offsets were reported, they are turned into absolute times and averaged. Otherwise the
 * earliest reported end time is used, and with nothing reported the result is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Telvonex.Core.Contracts;
using Client.Configuration.Cameras.ScheduledExport.Data;

namespace Client.Recording.WorkspaceRecordings.Playback.Process.Private
{
    public class ReportedMediaPositions
    {
        private readonly Dictionary<RecordingViewModel, TimeSpan> reportedPositions =
            new Dictionary<RecordingViewModel, TimeSpan>();

        private readonly List<DateTime> reportedEndTimes = new List<DateTime>();

        public Dictionary<RecordingViewModel, TimeSpan> ReportedPositions { get { return this.reportedPositions; } }

        public void AddMediaPosition(RecordingViewModel recording, TimeSpan position)
        {
            Parameter.RequiresNotNull(recording, "recording");

            // Only the first position reported for a recording is kept; later ones are ignored.
            if (this.ReportedPositions.ContainsKey(recording))
            {
                return;
            }

            this.ReportedPositions.Add(recording, position);
        }

        public void AddMediaEndTime(DateTime recordingEndTime)
        {
            this.reportedEndTimes.Add(recordingEndTime);
        }

        public DateTime? GetMediaPlaybackPosition()
        {
            DateTime? result = null;

            if (this.ReportedPositions.Any())
            {
                // Each entry's absolute time is the recording's start plus the reported offset.
                result = GetAverageTime(this.ReportedPositions.Select(item => item.Key.StartTime + item.Value));
            }
            else if (this.reportedEndTimes.Any())
            {
                result = this.reportedEndTimes.Min();
            }

            return result;
        }

        private static DateTime GetAverageTime(IEnumerable<DateTime> times)
        {
            // Ticks are summed in a BigInteger so that many large tick values cannot overflow a
            // long before the division. Example: 10:00:00 and 10:00:10 average to 10:00:05.
            var ticks = new BigInteger(0);
            var count = 0;
            foreach (var element in times)
            {
                ticks += new BigInteger(element.Ticks);
                count++;
            }

            // The only caller passes a non-empty sequence, so count is not zero here. The quotient
            // fits a long because it lies between the smallest and largest input ticks.
            var result = (long)(ticks / new BigInteger(count));

            // The result is marked UTC whatever the kinds of the input times.
            return new DateTime(
                result,
                DateTimeKind.Utc);
        }
    }
}
