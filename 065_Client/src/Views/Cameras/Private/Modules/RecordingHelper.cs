/*
 * Picks which recording to play for a requested quality level: an exact quality match wins, then
 * the newest recording at the default quality level, and otherwise the recording whose quality is
 * numerically closest to the one requested. An empty list yields null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Client.Common.UI.Controls.TimeLine;
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Views.Cameras.Private.Modules
{
    internal static class RecordingHelper
    {
        public static RecordingModel GetBestRecording(IReadOnlyList<RecordingModel> recordings, QualityLevel requestedQuality)
        {
            Parameter.Requires(requestedQuality != default(QualityLevel));

            var recording = recordings.FirstOrDefault(r => r.QualityLevel == requestedQuality);

            if (recording != null)
            {
                return recording;
            }

            // Look for primary
            if (recordings.Any(r => r.QualityLevel.Equals(default(QualityLevel))))
            {
                // could be multiple primary, choose the one with latest date
                return recordings.Where(r => r.QualityLevel.Equals(default(QualityLevel))).OrderByDescending(r => r.Start).FirstOrDefault();
            }

            // Ties in distance go to the lower quality, so a request for 3 with recordings at 1
            // and 5 (both distance 2) returns the one at 1.
            return recordings.
                OrderBy(r => Math.Abs(r.QualityLevel - requestedQuality)).
                ThenBy(r => r.QualityLevel).FirstOrDefault();
        }
    }
}
