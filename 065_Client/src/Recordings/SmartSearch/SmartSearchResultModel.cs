/*
 * Represents one smart search hit as a timeline icon for a camera, with its time range, a padded
 * export range and a thumbnail that is fetched lazily. Reading Snapshot starts a throttled
 * background load through the recording snapshot service, and when that finishes, a change
 * notification for Snapshot makes bindings read it again. IsExportMatchingSmartSearchResult lets
 * callers tell whether an existing export request already covers the hit.
 */
namespace Client.Recordings.SmartSearch
{
    using System;
    using System.Threading;
    using System.Windows;
    using System.Windows.Media;
    using Client.Recordings.SmartSearch.Private;
    using Client.Common;
    using Client.Common.Cameras.Data;
    using Client.Common.UI.Controls.TimeLine;
    using Client.Common.UI;
    using Telvonex.UI.Components;
    using Telvonex.UI.Components.Fonts;
    using Telvonex.Core;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;
    using Telvonex.Core.Threading.CrashOnFaulted;
    using CA.Core.Extensions.System;
    using Client.Common.Snapshots;
    using Client.Themes;

    public class SmartSearchResultModel : TimelineIcon
    {
        /// <summary>
        /// Static, so one throttler is shared by every result model and all snapshot loads pass
        /// through the same instance.
        /// </summary>
        private static readonly TaskThrottler SnapshotThrottler = new TaskThrottler(3);
        private readonly IRecordingSnapshotService recordingSnapshotService;

        public SmartSearchResultModel(
            IThemeImageCache themeImageCache,
            IRecordingSnapshotService recordingSnapshotService,
            SmartSearchResultParameters parameters)
            : base(
                new CameraId(parameters.Camera),
                FilterKey,
                parameters.Start,
                themeImageCache.GetCachedImage(Themes.StyleKeys.AcsImageKeys.SearchResult),
                new Size(12, 12),
                TimelineIcons.SearchIconUnicodeString)
        {
            this.recordingSnapshotService = recordingSnapshotService;
            Start = parameters.Start;
            // The export range pads the hit by one second on each side: a hit from 10:00:05 to
            // 10:00:20 exports 10:00:04 to 10:00:21, while Duration stays 15 seconds.
            ExportStart = parameters.Start.AddSeconds(-1);
            End = parameters.End;
            ExportEnd = parameters.End.AddSeconds(1);
            Duration = parameters.End - parameters.Start;
            DurationDescription = Duration.ToDescription("-");

            Camera = parameters.Camera;
            ToolTipViewType = typeof(SmartSearchResultToolTipView);
        }

        public static string FilterKey { get; } = "SmartSearch";

        public CameraModel Camera { get; }

        public DateTime Start { get; }

        public DateTime End { get; }

        public DateTime ExportStart { get; }

        public DateTime ExportEnd { get; }

        public TimeSpan Duration { get; }

        public string DurationDescription { get; }

        public ImageSource Snapshot
        {
            get
            {
                // The loading flag stops repeated reads during a fetch from starting more
                // requests. While snapshot is still null, each read after a finished load starts a
                // new one, so a failed load is retried on the next read.
                if (snapshot is null && !IsLoadingSnapshot)
                {
                    IsLoadingSnapshot = true;
                    SnapshotThrottler.Run(TryGetSnapshotAsync).CrashOnFaulted();
                }
                return snapshot;
            }
        }

        public bool IsLoadingSnapshot
        {
            get => Get<bool>();
            private set => Set(value);
        }

        private ImageSource snapshot;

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

        public bool IsExportMatchingSmartSearchResult(Client.Recordings.Data.ExportRequestModel r)
        {
            if (r is null || r.IsSnapshot)
            {
                return false;
            }

            // Camera is matched by reference, and the export must cover the unpadded Start and
            // End, so an export built from ExportStart and ExportEnd matches; snapshot exports
            // never do.
            return ReferenceEquals(r.Camera, Camera)
                && r.Start <= Start
                && r.End >= End;
        }

        private async System.Threading.Tasks.Task TryGetSnapshotAsync()
        {
            try
            {
                // A null result leaves snapshot null, and the notification below is still raised.
                this.snapshot = (await this.recordingSnapshotService.GetSnapshotAsync(
                    this.Camera.ServerId,
                    this.Camera.Id.Value,
                    WindowsClientApi.Video.RecordingSnapshot.SnapshotQualityRequestDto.LowestAvailable,
                    this.Start,
                    true,
                    true,
                    CancellationToken.None))?.Bitmap;
                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(this.Snapshot)));
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn(ex);
            }
            finally
            {
                // Cleared in finally so that a failed or empty load can be retried by the next
                // read of Snapshot.
                IsLoadingSnapshot = false;
            }
        }
    }
}
