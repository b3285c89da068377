/*
 * Represents one smart search hit: a camera and a time span, export bounds padded by one second on
 * each side, and a snapshot that loads on first read. Reading Snapshot while it is null and not
 * loading starts a fetch through a throttler shared by all results. When the fetch finishes, a
 * change notification for Snapshot is raised. SetData must run before Snapshot is read, because
 * the fetch uses Camera and Start.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Media;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Client.Common.Cameras.Data;
using Client.Common.Snapshots;
using Client.Common.UI;
using Client.Recording.Export;
using WindowsClientApi.Video.RecordingSnapshot;

namespace Client.SmartSearch
{
    public class SmartSearchResultModel : Notifier
    {
        private readonly IRecordingSnapshotService recordingSnapshotService;
        private ImageSource snapshot;

        public SmartSearchResultModel(IRecordingSnapshotService recordingSnapshotService)
        {
            this.recordingSnapshotService = recordingSnapshotService;
        }

        public CameraModel Camera { get; private set; }
        public DateTime Start { get; private set; }
        public DateTime End { get; private set; }
        public DateTime ExportStart { get; private set; }
        public DateTime ExportEnd { get; private set; }
        public TimeSpan Duration { get; private set; }
        public string DurationDescription { get; private set; }

        public ImageSource Snapshot
        {
            get
            {
                // The loading flag stops repeated binding reads from starting more fetches while
                // one is in flight. If a fetch fails or returns nothing, snapshot stays null, so
                // the next read tries again.
                if (snapshot == null && !IsLoadingSnapshot)
                {
                    IsLoadingSnapshot = true;
                    SnapshotThrottler.Run(TryGetSnapshotAsync).FailOnFaulted();
                }
                 
                return snapshot;
            }
        }

        public bool IsLoadingSnapshot
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool HasBookmark
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsIncludedInExportList
        {
            get => Get<bool>();
            set => Set(value);
        }
        
        public void SetData(CameraModel camera, DateTime start, DateTime end)
        {
            Start = start;
            // The export window is one second wider on each side, for example a 10:00:05 to
            // 10:00:20 hit exports 10:00:04 to 10:00:21.
            ExportStart = start.AddSeconds(-1);
            End = end;
            ExportEnd = end.AddSeconds(+1);
            Duration = end - start;
            DurationDescription = Duration.ToDescription();
            Camera = camera;
        }

        public bool IsExportMatchingSmartSearchResult(ExportRecordingViewModel r)
        {
            if (r == null) return false;

            // An export matches when it is for the same camera and its range covers the whole hit.
            // The comparison uses Start and End, not the padded export bounds.
            return r.EventModel?.Camera == Camera && r.Start <= Start && r.End >= End;
        }

        private async Task TryGetSnapshotAsync()
        {
            try
            {
                var result = await recordingSnapshotService.GetSnapshotAsync(Camera.ServerId, Camera.Id.Value,
                    SnapshotQualityRequestDto.Medium, Start);

                // A null result leaves snapshot null, so reading Snapshot again triggers another
                // fetch.
                snapshot = result?.Bitmap;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Snapshot)));
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Telvonex.Core.Logging.Log.Warn(ex);
            }
            finally
            {
                // Clears the flag after success and after a logged non-fatal error alike, so later
                // reads are not blocked.
                IsLoadingSnapshot = false;
            }
        }
        
        /// <summary>
        /// Static, so the limit of 3 given to the throttler applies across all result instances.
        /// </summary>
        private static readonly TaskThrottler SnapshotThrottler = new TaskThrottler(3);
    }
}
