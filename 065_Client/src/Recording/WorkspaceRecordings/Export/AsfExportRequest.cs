/*
 * Holds one recording export job: the target file, the recording, its start and end times and the
 * status that the batch export sets. The export window is initialized to the recording's full
 * span. TryGetProgressPercentage turns a playback timestamp into a whole-percent fraction and
 * reports only when a moving threshold is reached.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Client.Configuration.Cameras.ScheduledExport.Data;
using CA.Core.IO;
using CA.Core.FileSystem;

namespace Client.Recording.WorkspaceRecordings.Export
{
    public class AsfExportRequest
    {
        public AsfExportRequest(string file, RecordingViewModel recording)
        {
            // Initialize throws ArgumentException for a null recording before any of its times are
            // read.
            Initialize(file, recording);

            recordingStart = recording.StartTime;
            recordingEnd = recording.EndTime;

            // The export window starts equal to the recording window, and nothing in this class
            // changes it.
            exportStart = recording.StartTime;
            exportEnd = recording.EndTime;
        }

        public event EventHandler<ExportCompletedEventArgs> Completed;

        public string File
        {
            get
            {
                return file;
            }
        }

        public RecordingViewModel Recording
        {
            get
            {
                return recording;
            }
        }

        public DateTime RecordingStart
        {
            get
            {
                return recordingStart;
            }
        }

        public DateTime RecordingEnd
        {
            get
            {
                return recordingEnd;
            }
        }

        public DateTime ExportStart
        {
            get
            {
                return exportStart;
            }
        }

        public DateTime ExportEnd
        {
            get
            {
                return exportEnd;
            }
        }

        /// <summary>
        /// Computed from the recording times; with the window set in the constructor this equals
        /// the export window's length.
        /// </summary>
        public TimeSpan ExportDuration
        {
            get
            {
                return recordingEnd - recordingStart;
            }
        }

        public AsfExportStatus Status
        {
            get
            {
                return status;
            }
        }

        internal double? TryGetProgressPercentage(DateTime currentExportPositionInRecording)
        {
            // Math.Max keeps the divisor at least one tick, so a zero-length recording does not
            // divide by zero.
            var exportDuration = Math.Max(1, ExportDuration.Ticks);
            var exportedDuration = (currentExportPositionInRecording - ExportStart).Ticks;
            // Integer math truncates. Example: 37.9 minutes into a 100-minute export gives 37; a
            // timestamp before ExportStart gives a negative value and therefore null.
            var exportProgress = 100 * exportedDuration / exportDuration;
            var percentageDone = Convert.ToInt32(Math.Min(100, exportProgress));
            // The threshold starts at 1 and rises by one per reported value, so after a jump from
            // 5 to 37 later calls keep reporting until the threshold catches up.
            if (percentageDone >= nextProgressReport)
            {
                nextProgressReport += progressReportInterval;
                return percentageDone / 100.0;
            }

            return null;
        }

        internal void ReportStatus(AsfExportStatus status)
        {
            this.status = status;
        }

        internal void EnsureFileIsUnique()
        {
            // The path is replaced by the value GetUniqueFileName returns.
            file = FileUtilities.GetUniqueFileName(file);
        }

        private readonly DateTime recordingStart;
        private readonly DateTime recordingEnd;
        private readonly DateTime exportStart;
        private readonly DateTime exportEnd;

        private string file;
        private RecordingViewModel recording;
        private AsfExportStatus status;
        /// <summary>
        /// Threshold and step in whole percent for TryGetProgressPercentage.
        /// </summary>
        private int nextProgressReport = 1;
        private int progressReportInterval = 1;

        private void Initialize(string file, RecordingViewModel recording)
        {
            if (recording == null)
            {
                throw new ArgumentException("Recording can not be null.");
            }

            this.file = file;
            this.recording = recording;
            // The empty handler means Completed is never null, so raising it needs no null check.
            Completed += (a, b) => { };
        }
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Class strongly coupled with AsfExportRequest.")]
    public class ExportProgressEventArgs : EventArgs
    {
        private int percentageDone;

        /// <summary>
        /// Carries a whole-number percentage, unlike the 0 to 1 fractions used by
        /// TryGetProgressPercentage.
        /// </summary>
        public ExportProgressEventArgs(int percentageDone)
        {
            this.percentageDone = percentageDone;
        }

        public int PercentageDone => percentageDone;
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Class strongly coupled with AsfExportRequest.")]
    public class ExportCompletedEventArgs : EventArgs
    {
    }
}
