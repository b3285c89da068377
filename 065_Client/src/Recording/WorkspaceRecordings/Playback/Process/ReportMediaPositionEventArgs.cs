/*
 * Collects media positions from view frames during a synchronous ReportMediaPosition raise. Each
 * handler calls ReportPosition or ReportRecordingEnd, and the raiser reads ReportedMediaPositions
 * afterwards. Built with a view frame, it drops reports from every other frame; built without one,
 * it keeps all reports.
 */
using System;
using Telvonex.Core.Contracts;
using Client.Configuration.Cameras.ScheduledExport.Data;
using Client.LiveView.Views.Data;
using Client.Recording.WorkspaceRecordings.Playback.Process.Private;

namespace Client.Recording.WorkspaceRecordings.Playback.Process
{
    public class ReportMediaPositionEventArgs : EventArgs
    {
        private readonly PlaybackViewFrame selectedViewFrame;

        private readonly ReportedMediaPositions reportedMediaPositions;

        public ReportMediaPositionEventArgs(PlaybackViewFrame selectedViewFrame = null)
        {
            this.selectedViewFrame = selectedViewFrame;
            reportedMediaPositions = new ReportedMediaPositions();
        }

        public ReportedMediaPositions ReportedMediaPositions
        {
            get
            {
                return reportedMediaPositions;
            }
        }

        /// <summary>
        /// The recording must not be null; the frame filter is applied before anything is stored.
        /// </summary>
        public void ReportPosition(PlaybackViewFrame playbackViewFrame, RecordingViewModel recording, TimeSpan position)
        {
            Parameter.RequiresNotNull(recording, nameof(recording));

            if (IsReportNeeded(playbackViewFrame))
            {
                reportedMediaPositions.AddMediaPosition(recording, position);
            }
        }

        public void ReportRecordingEnd(PlaybackViewFrame playbackViewFrame, DateTime recordingEndTime)
        {
            if (IsReportNeeded(playbackViewFrame))
            {
                reportedMediaPositions.AddMediaEndTime(recordingEndTime);
            }
        }

        /// <summary>
        /// A null selection accepts every frame; otherwise the frames are compared with ==.
        /// </summary>
        private bool IsReportNeeded(PlaybackViewFrame playbackViewFrame)
        {
            return selectedViewFrame == null || selectedViewFrame == playbackViewFrame;
        }
    }
}
