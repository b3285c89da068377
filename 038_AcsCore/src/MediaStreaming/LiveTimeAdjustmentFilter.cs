/*
 * Retimes audio, video and application-data frames so that recorded media appears to play live
 * from wall-clock time. It then passes every frame, changed or not, to its output. The first data
 * frame anchors the timeline: its media time maps to the current UTC time, and each later frame
 * keeps its offset from that anchor. A jump of more than three seconds between consecutive data
 * frames, as when a looped file starts over, re-anchors the timeline so output times keep moving
 * forward. UtcTime attributes inside application-data payloads are rewritten to the new time.
 * Output must be set, once, before Start, Stop or Write.
 */
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;

namespace AcsCore.MediaStreaming
{
    public class LiveTimeAdjustmentFilter : IWriteFilter<MediaFrame>
    {
        private const double TimeSkipPaddingInMilliseconds = 20;

        /// <summary>
        /// Matches UtcTime="..." with any quoted value; every match in a payload is replaced.
        /// </summary>
        private readonly Regex applicationDataTimeStampRegex = new Regex("UtcTime=\"[^\"]*\"");

        /// <summary>
        /// MaxValue means no data frame has been seen yet.
        /// </summary>
        private DateTime mediaStartTime = DateTime.MaxValue;
        private DateTime loopStartTime = DateTime.MaxValue;
        private DateTime lastTimeStamp = DateTime.MaxValue;
        private static readonly TimeSpan MaxFrameTimeDifference = TimeSpan.FromSeconds(3);

        private IWriteFilter<MediaFrame> output;

        public IWriteFilter<MediaFrame> Output
        {
            get => output;
            set
            {
                Parameter.RequiresNotNull(value);
                Asserter.Requires(output == null, "Output filter already set.");

                output = value;
            }
        }

        public void Write(MediaFrame mediaItem)
        {
            var frame = mediaItem;

            switch (frame.MajorFormat)
            {
                case MajorFormat.AudioData:
                case MajorFormat.VideoData:
                case MajorFormat.ApplicationData:
                    if (mediaStartTime == DateTime.MaxValue)
                    {
                        // The first data frame anchors both clocks: its own time and the current
                        // UTC time.
                        lastTimeStamp = mediaStartTime = frame.StartTime;
                        loopStartTime = DateTime.UtcNow;
                    }

                    // Duration makes the gap absolute, so a jump backwards (a loop restart) counts
                    // the same as one forwards.
                    if ((frame.StartTime - lastTimeStamp).Duration() > MaxFrameTimeDifference)
                    {
                        // Must run before lastTimeStamp is overwritten, because ResetStartTime
                        // needs the previous frame's time.
                        ResetStartTime(frame);
                    }

                    lastTimeStamp = frame.StartTime;
                    // Example: media anchor 10:00:00 and wall anchor 12:00:00, so a frame stamped
                    // 10:00:05 is written as 12:00:05.
                    var startTime = loopStartTime + (frame.StartTime - mediaStartTime);

                    var data = frame.Data;
                    if (frame.MajorFormat == MajorFormat.ApplicationData)
                    {
                        // The payload is decoded as UTF-8 and the time is written in round-trip
                        // "O" format in UTC.
                        var applicationDataString = applicationDataTimeStampRegex.Replace(
                            Encoding.UTF8.GetString(frame.Data.ToByteArray()),
                            $"UtcTime=\"{startTime.ToUniversalTime().ToString("O", CultureInfo.InvariantCulture)}\"");
                        data = new DataSpan(Encoding.UTF8.GetBytes(applicationDataString));
                    }

                    // Only the start time and, for application data, the payload change; the other
                    // fields are copied.
                    frame = new MediaFrame(
                        frame.MajorFormat,
                        frame.FrameType,
                        frame.PreRoll,
                        startTime,
                        data);
                    break;
            }

            // Media types and any other formats reach the output unchanged.
            output.Write(frame);
        }

        public void Start()
        {
            Asserter.Requires(output != null, "Missing output filter.");

            Log.Debug("Start");
            output.Start();
        }

        public void Stop()
        {
            Asserter.Requires(output != null, "Missing output filter.");

            Log.Debug("Stop");
            output.Stop();
        }

        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo(nameof(LiveTimeAdjustmentFilter), GetHashCode());
        }

        private void ResetStartTime(MediaFrame mediaFrame)
        {
            // Advances the wall anchor by the media span played since the last anchor, then adds
            // 20 ms so the next frame does not share the previous frame's time. Example: anchors
            // 10:00:00 and 12:00:00, last frame 10:00:59.98, next frame 10:00:00; the wall anchor
            // becomes 12:01:00.00, and the new frame maps there.
            loopStartTime += lastTimeStamp - mediaStartTime;
            loopStartTime = loopStartTime.AddMilliseconds(TimeSkipPaddingInMilliseconds);
            mediaStartTime = mediaFrame.StartTime;
        }
    }
}
