/*
 * Holds one snapshot of streaming diagnostics taken at a given time: a per-second rate for each
 * MajorFormat plus optional video, audio and application-data descriptions. GetPerSecond reads the
 * rate map. ToString writes each description that is present on its own line, then lists every
 * rate. TryGetExpectedVideoFps takes the frame rate from the video description.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Telvonex.MediaStreaming;
using JetBrains.Annotations;

namespace AcsCore.MediaStreaming
{
    public class DiagnosticInfo
    {
        /// <summary>
        /// Rates keyed by format; the caller's dictionary reference is kept, so later changes to it
        /// show up here.
        /// </summary>
        private readonly Dictionary<MajorFormat, double> majorFormatFps;
        [CanBeNull]
        private readonly VideoInformation videoInformation;
        [CanBeNull]
        private readonly AudioInformation audioInformation;
        [CanBeNull]
        private readonly ApplicationDataInformation applicationDataInformation;

        public DiagnosticInfo(
            DateTime dateTime,
            Dictionary<MajorFormat, double> majorFormatFps,
            VideoInformation videoInformation,
            AudioInformation audioInformation,
            ApplicationDataInformation applicationDataInformation)
        {
            DateTime = dateTime;
            this.majorFormatFps = majorFormatFps;
            this.videoInformation = videoInformation;
            this.audioInformation = audioInformation;
            this.applicationDataInformation = applicationDataInformation;
        }

        public DateTime DateTime { get; }

        public double GetPerSecond(MajorFormat majorFormat)
        {
            // A format with no entry yields 0, so a missing format and a zero rate look the same
            // to callers.
            return majorFormatFps.TryGetValue(majorFormat, out var fps) ? fps : 0;
        }

        public override string ToString()
        {
            var stringBuilder = new StringBuilder();
            // Each description is written only when present, followed by a newline.
            if (videoInformation != null)
            {
                stringBuilder.AppendFormat(
                    CultureInfo.InvariantCulture,
                    string.Format("{0}\n", videoInformation));
            }

            if (audioInformation != null)
            {
                stringBuilder.AppendFormat(
                    CultureInfo.InvariantCulture,
                    string.Format("{0}\n", audioInformation));
            }

            if (applicationDataInformation != null)
            {
                stringBuilder.AppendFormat(
                    CultureInfo.InvariantCulture,
                    string.Format("{0}\n", applicationDataInformation));
            }

            // Rates follow the descriptions on one line in the dictionary's enumeration order,
            // tab-separated with one decimal, e.g. "VideoData: 12.3\t".
            stringBuilder.Append("FPS - ");
            foreach (var majorFormat in majorFormatFps.Keys)
            {
                stringBuilder.AppendFormat(
                    CultureInfo.InvariantCulture,
                    string.Format("{0}: {1:F1}\t", majorFormat, majorFormatFps[majorFormat]));
            }

            return stringBuilder.ToString();
        }

        public double? TryGetExpectedVideoFps()
        {
            // Null when no video description was given, otherwise its FrameRate.
            return videoInformation?.FrameRate;
        }
    }
}
