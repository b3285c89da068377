/*
 * Represents one smart search hit as a row. It copies the camera and the start and end times out
 * of the SmartSearchResult, resolves the camera name through the camera cache of the server
 * selected at construction, and formats times for display in local time. UpdateThumbnailAsync
 * fills the Thumbnail from a recording snapshot taken at the clip's start, and the select command
 * marks the row and asks ISmartSearchResultService to start playback of the original result.
 */
using System;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Client.Common;
using Client.Common.Cache;
using Client.Common.Cameras.Process;
using Client.Common.Snapshots;
using Client.Configuration.Cameras.ScheduledExport.Data;
using Client.Recording.FrameGrabber;

namespace Client.Recording.WorkspaceRecordings.SmartSearch.Private
{
    public class SmartSearchResultViewModel : ViewModelBase, ISmartSearchResultViewModel, IViewModelBase
    {
        private readonly DateTime startTime;
        private readonly DateTime endTime;
        private readonly CameraId cameraId;
        private readonly SmartSearchResult smartSearchResult;
        private readonly IRecordingSnapshotService recordingSnapshotService;
        private readonly ISmartSearchResultService smartSearchResultService;
        private readonly ICameraCache cameraCache;

        public SmartSearchResultViewModel(
            SmartSearchResult smartSearchResult,
            IRecordingSnapshotService recordingSnapshotService,
            ICacheService cacheService,
            IServerSelectionService serverSelectionService,
            ISmartSearchResultService smartSearchResultService)
        {
            Parameter.RequiresNotNull(smartSearchResult, nameof(smartSearchResult));

            this.startTime = smartSearchResult.StartTime;
            this.endTime = smartSearchResult.EndTime;
            this.cameraId = smartSearchResult.CameraId;
            this.Thumbnail = new ThumbnailViewModel();
            this.smartSearchResult = smartSearchResult;
            this.recordingSnapshotService = recordingSnapshotService;
            this.smartSearchResultService = smartSearchResultService;
            // The cache is chosen once, from the server that is selected when the row is created.
            this.cameraCache = cacheService.GetCache<ICameraCache>(serverSelectionService.SelectedServerId);

            SearchResultSelectedCommand = new RelayCommand(StartPlayback);
        }

        /// <summary>
        /// Resolves every service through ServiceLocator, for callers that can supply only the
        /// result.
        /// </summary>
        public SmartSearchResultViewModel(
            SmartSearchResult smartSearchResult)
            : this(
                smartSearchResult, 
                ServiceLocator.Get<IRecordingSnapshotService>(),
                ServiceLocator.Get<ICacheService>(),
                ServiceLocator.Get<IServerSelectionService>(),
                ServiceLocator.Get<ISmartSearchResultService>())
        {
        }

        /// <summary>
        /// Only the numeric database id; the list compares this value with deleted camera ids,
        /// while CameraIdId carries the full id used for playback.
        /// </summary>
        public int CameraId
        {
            get
            {
                return this.cameraId.DatabaseId;
            }
        }

        public CameraId CameraIdId
        {
            get
            {
                return this.cameraId;
            }
        }

        public string CameraName
        {
            get
            {
                // Returns null if the camera is no longer in the cache.
                return this.cameraCache.FindById(this.cameraId)?.Name;
            }
        }

        public string LocalStartTime
        {
            get
            {
                // ToLocalTime treats an Unspecified Kind as UTC, and the long time string follows
                // the current culture.
                return this.StartTime.ToLocalTime().ToLongTimeString();
            }
        }

        public string LocalStartDate
        {
            get
            {
                return this.StartTime.ToLocalTime().ToShortDateString();
            }
        }

        public TimeSpan MotionDuration
        {
            get
            {
                // No order check is made, so an end that lies before the start gives a negative
                // span.
                return this.endTime - this.startTime;
            }
        }

        public DateTime StartTime
        {
            get
            {
                return this.startTime;
            }
        }

        public DateTime LocalEndTime
        {
            get
            {
                return this.EndTime.ToLocalTime();
            }
        }

        public DateTime EndTime
        {
            get
            {
                return this.endTime;
            }
        }

        public bool IsSelected
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public IThumbnailViewModel Thumbnail
        {
            get { return Get<IThumbnailViewModel>(); }
            private set { Set(value); }
        }

        public System.Windows.Input.ICommand SearchResultSelectedCommand
        {
            get { return Get<System.Windows.Input.ICommand>(); }
            private set { Set(value); }
        }

        public async Task UpdateThumbnailAsync(RecordingViewModel recording)
        {
            // IsLoading is set before either failure branch, so it is true on every path.
            Thumbnail.IsLoading = true;
            
            // Without a recording there is nothing to take a frame from, so the thumbnail fails
            // without a request.
            if (recording == null)
            {
                Thumbnail.IsFailed = true;
                return;
            }

            // Requests the frame at the clip's start from the recording's server and sequence.
            var image = await this.recordingSnapshotService.GetSnapshotObsoleteAsync(
                recording.ServerId, 
                this.cameraId.DatabaseId, 
                recording.SequenceId, 
                this.StartTime,
                true);

            // Covers both a null result and a result without a bitmap.
            if (image?.Bitmap == null)
            {
                Thumbnail.IsFailed = true;
                return;
            }

            Thumbnail.SetThumbnail(image.Bitmap);
        }

        private void StartPlayback()
        {
            // This path calls the service directly and does not go through the list's SelectedClip
            // setter, so the list's selection and the row's IsSelected can differ.
            IsSelected = true;
            this.smartSearchResultService.StartPlayback(this.smartSearchResult);
        }
    }
}
