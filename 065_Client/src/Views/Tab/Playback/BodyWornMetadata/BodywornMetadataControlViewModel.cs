/*
 * Keeps a timeline's body-worn metadata icons in step with the cameras on the timeline and the
 * user's timeline filter. Register loads the icons once and then subscribes to camera, timeline
 * property, filter and event-category changes; Unregister removes those handlers and cancels any
 * pending load. Each load goes through a throttler on a background task: it asks which timeline
 * cameras are tied to a body-worn user, fetches metadata for them, keeps the whole result in
 * unfilteredMetaDataInfo and publishes the part that passes the filter into MetadataInfo. Filter
 * changes re-filter that stored list without fetching again, while category changes only set
 * RequireRefresh until ReloadCommand refreshes the timeline pages.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Telemetry;
using Telvonex.UI.UIDispatcher;
using Client.Configuration.EventCategories;
using Client.Common;
using Client.Common.Cache.BodyWornMetadata;
using Client.Common.Cache.EventCategory;
using Client.Common.Cameras.Data;
using Client.Common.Telemetering;
using Client.Common.UI;
using Client.Common.UI.Controls.TimeLine;
using Client.Properties;
using Client.Views.Tab.Playback.Event;
using Client.Views.Tab.Playback.Event.Private;
using Client.Views.Tab.Playback.Settings;
using WindowsClientApi.VideoSourceHandling.Bodyworn;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.CameraInstallation;
using WindowsClientApi.Common;

using Telvonex.ClientCommunication.Prism;
using WindowsClientApi.VideoSourceHandling.Events;

namespace Client.Views.Tab.Playback.BodyWornMetadata
{
    internal class BodyWornMetadataControlViewModel : ViewModelBase, IBodyWornMetadataControlViewModel, ITimelineModule
    {
        #region Private fields

        private readonly IBodyWornMetadataSearchFacade bodyWornMetadataSearchFacade;
        private readonly IBodyWornUserCameraFacade bodyWornUserCameraFacade;
        /// <summary>
        /// Every refresh is queued through this throttler, which is created with a limit of 1.
        /// </summary>
        private readonly TaskThrottler throttler = new TaskThrottler(1);
        private readonly Func<BodyWornMetadataInfoDto, BodyWornMetadataInfo> bwmProvider;
        private readonly IDispatcherService dispatcherService;
        private readonly Func<EditEventDialogParameters, IEditEventDialogViewModel> editEventDialogProvider;
        private readonly IEventMessenger eventMessenger;
        private readonly IRecordedEventFacade recordedEventFacade;
        private readonly IRecordingUserSettings recordingUserSettings;
        private readonly IEventCategoryCacheService eventCategoryCacheService;
        private readonly IViewService viewService;
        /// <summary>
        /// Each refresh replaces this source, and cancelling the old one stops the earlier refresh.
        /// Unregister cancels it and sets it to null.
        /// </summary>
        private CancellationTokenSource cts;
        /// <summary>
        /// Holds the last fetched list before filtering, so OnTimelineFilterChanged can re-filter
        /// it without a server call. It is emptied when there are no cameras, or when no camera is
        /// tied to a body-worn user.
        /// </summary>
        private IList<BodyWornMetadataInfo> unfilteredMetaDataInfo;

        #endregion

        #region Constructor

        public BodyWornMetadataControlViewModel(
            IDispatcherService dispatcherService,
            IBodyWornMetadataSearchFacade bodyWornMetadataSearchFacade,
            IBodyWornUserCameraFacade bodyWornUserCameraFacade,
            IRecordingUserSettings recordingUserSettings,
            Func<BodyWornMetadataInfoDto, BodyWornMetadataInfo> bwmProvider,
            IViewService viewService,
            Func<EditEventDialogParameters, IEditEventDialogViewModel> editEventDialogProvider,
            IRecordedEventFacade recordedEventFacade,
            IEventMessenger eventMessenger,
            IEventCategoryCacheService eventCategoryCacheService)
        {
            this.dispatcherService = dispatcherService;
            this.bwmProvider = bwmProvider;
            this.viewService = viewService;
            this.editEventDialogProvider = editEventDialogProvider;
            this.recordedEventFacade = recordedEventFacade;
            this.eventMessenger = eventMessenger;
            this.eventCategoryCacheService = eventCategoryCacheService;
            this.bodyWornMetadataSearchFacade = bodyWornMetadataSearchFacade;
            this.bodyWornUserCameraFacade = bodyWornUserCameraFacade;
            this.recordingUserSettings = recordingUserSettings;
            SelectedItems = new ObservableCollection<object>();
            MenuItems = new ConcurrentObservableCollection<MenuItemViewModel>();
            Icons = new ConcurrentObservableCollection<TimelineIcon>();
            MetadataInfo = new ConcurrentObservableCollection<TimelineIcon>();
            FilterTypes = new Dictionary<string, string>();
            unfilteredMetaDataInfo = new List<BodyWornMetadataInfo>();
            // Refreshes the timeline pages and clears the flag that the event-category messages
            // set.
            ReloadCommand = new RelayCommand(
                x =>
                {
                    this.TimelineViewModel?.RefreshTimelinePages(true);
                    this.RequireRefresh = false;
                });
            // Uses the item passed as the parameter, or else the first selected item. The command
            // is enabled only when an item is passed or exactly one item is selected. If the
            // selected object is not a BodyWornMetadataInfo, null reaches GoToBodyWornRecording,
            // which logs and returns.
            GoToCommand = new RelayCommand(
                o => GoToBodyWornRecording((o as BodyWornMetadataInfo) ?? SelectedItems.FirstOrDefault() as BodyWornMetadataInfo),
                o => o is BodyWornMetadataInfo || this.SelectedItems.Count == 1);

            // Uses the same rule as GoToCommand to choose the item and decide whether the command
            // is enabled.
            EditEventCommand = new RelayCommandAsync(
                o => EditEventAsync((o as BodyWornMetadataInfo) ?? SelectedItems.FirstOrDefault() as BodyWornMetadataInfo),
                o => o is BodyWornMetadataInfo || this.SelectedItems.Count == 1);

            RequireRefresh = false;
        }

        #endregion

        #region Properties

        public ICommand ReloadCommand { get; }
        public ICommand GoToCommand { get; }
        public ICommand EditEventCommand { get; }

        public bool ShowBodyWornMetadataIcon
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool RequireRefresh
        {
            get => Get<bool>();
            set => Set(value);
        }

        public System.Collections.ObjectModel.ObservableCollection<object> SelectedItems
        {
            get => Get<ObservableCollection<object>>();
            set => Set(value);
        }

        public string FilterOnString
        {
            get => Get<string>();
            set => Set(value);
        }

        public IConcurrentObservableCollection<TimelineIcon> MetadataInfo { get; }

        /// <summary>
        /// This is recomputed from the category cache on each read. It is true when any cached
        /// category grants assign or unassign, and missing privileges count as neither.
        /// </summary>
        public bool IsEditEventVisible
        {
            get => eventCategoryCacheService.EventCategories.Any(ec =>
                (ec.UserPrivileges?.HasUnassign ?? false) || (ec.UserPrivileges?.HasAssign ?? false));
        }

        public ITimelineViewModel TimelineViewModel { get; set; }

        public IAggregatedStreamController StreamControllers { get; set; }

        public IConcurrentObservableCollection<MenuItemViewModel> MenuItems { get; }
        public IConcurrentObservableCollection<TimelineIcon> Icons { get; }
        public IDictionary<string, string> FilterTypes { get; }
        /// <summary>
        /// This is true while a jump to a recording sets positions. GoToBodyWornRecording clears it
        /// later through the UI dispatcher.
        /// </summary>
        public bool IsJumping { get; private set; }
        #endregion

        #region Public methods

        /// <summary>
        /// TimelineViewModel must be set before this is called. Icons load first, then the handlers
        /// attach. Both category messages go to overloads of OnEventCategoriesChanged.
        /// </summary>
        public void Register()
        {
            RefreshBodyWornMetaDataTimelineIcons();

            this.TimelineViewModel.CamerasChanged += this.OnCamerasChanged;
            this.TimelineViewModel.PropertyChanged += this.TimelineViewModelOnPropertyChanged;
            this.recordingUserSettings.TimelineFilter.CollectionChanged += OnTimelineFilterChanged;
            this.eventMessenger.Subscribe<EventCategoriesChangedArgs>(this.OnEventCategoriesChanged);
            this.eventMessenger.Subscribe<EventCategoriesAppliedArgs>(this.OnEventCategoriesChanged);
        }

        public void Unregister()
        {
            this.TimelineViewModel.CamerasChanged -= this.OnCamerasChanged;
            this.TimelineViewModel.PropertyChanged -= this.TimelineViewModelOnPropertyChanged;
            this.recordingUserSettings.TimelineFilter.CollectionChanged -= OnTimelineFilterChanged;

            this.cts?.Cancel();
            this.cts?.Dispose();
            this.cts = null;

            this.eventMessenger.Unsubscribe<EventCategoriesChangedArgs>(this.OnEventCategoriesChanged);
            this.eventMessenger.Unsubscribe<EventCategoriesAppliedArgs>(this.OnEventCategoriesChanged);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Cancels and replaces the previous token before queuing, so only the newest refresh is
        /// meant to finish. Both the throttler and Task.Run receive the token, and the result is
        /// not awaited.
        /// </summary>
        private void RefreshBodyWornMetaDataTimelineIcons()
        {
            this.cts?.Cancel();
            this.cts?.Dispose();
            this.cts = new CancellationTokenSource();
            var ct = this.cts.Token;
            _ = this.throttler.Run(() => Task.Run(
                async () =>
                {
                    // A run that waited in the throttler while a newer refresh cancelled its token
                    // leaves here without any fetch.
                    if (ct.IsCancellationRequested)
                    {
                        return;
                    }
                    await RefreshBodyWornMetaDataTimelineIconsInternalAsync(ct);
                },
                ct), ct).CrashOnFaulted();
        }

        private async Task RefreshBodyWornMetaDataTimelineIconsInternalAsync(CancellationToken ct)
        {
            // Null cameras are skipped. The rest are converted to ID DTOs for the facade calls.
            var cameras = this.TimelineViewModel.Cameras?
                .Where(camera => camera != null)
                .Select(DtoDOConverter.ConvertToCameraIdDto).ToList();
            if (cameras == null || !cameras.Any())
            {
                ShowBodyWornMetadataIcon = false;
                unfilteredMetaDataInfo.Clear();
                return;
            }

            try
            {
                var mappedCameras = await this.bodyWornUserCameraFacade
                    .CamerasConnectedToBodyWornUserAsync(cameras, ct);
                // When no timeline camera is tied to a body-worn user, the result is handled the
                // same way as having no cameras at all.
                if (!mappedCameras.Any())
                {
                    this.ShowBodyWornMetadataIcon = false;
                    this.unfilteredMetaDataInfo.Clear();
                    return;
                }
                
                // Stops a cancelled refresh before the second server call.
                ct.ThrowIfCancellationRequested();
                var dtos = await this.bodyWornMetadataSearchFacade
                    .GetBodyWornMetadataAsync(mappedCameras.Select(camera => new IdDto(camera.ServerId, camera.CameraId)).ToList(), ct);
                // The field gets a new list instead of being cleared and refilled, so a filter
                // change that runs during this refresh reads either the old list or the new one.
                unfilteredMetaDataInfo = dtos
                    .Select(bwm => this.bwmProvider(bwm)).ToList();
                var metaInfo = unfilteredMetaDataInfo
                    .Where(metaDataInfo => !IsFilteredOut(metaDataInfo)).ToList();

                // Compares item by item and leaves the collection alone when the filtered set is
                // unchanged. This avoids the Clear and AddRange change notifications.
                if (!this.MetadataInfo.SequenceEqual(metaInfo))
                {
                    this.MetadataInfo.Clear();
                    this.MetadataInfo.AddRange(metaInfo);
                }
                
                // The icon shows only if at least one item passes the filter, not merely if data
                // exists.
                this.ShowBodyWornMetadataIcon = metaInfo.Any();
            }
            catch (OperationCanceledException)
            {
                //ignore
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // Other non-fatal errors are logged, and MetadataInfo keeps its previous contents.
                Log.Warn($"Exception occured when fetching body worn information for cameras {cameras}: {ex}");
            }
        }

        private void OnCamerasChanged(object sender, EventArgs eventArgs)
        {
            RefreshBodyWornMetaDataTimelineIcons();
        }

        /// <summary>
        /// Moves the streams and then the timeline to the item's Position. With more than one
        /// camera, it also selects that item's camera.
        /// </summary>
        private void GoToBodyWornRecording(BodyWornMetadataInfo bodyWornMetadata)
        {
            if (bodyWornMetadata == null)
            {
                Log.Debug("No body worn recording to go to");
                return;
            }

            Log.Info("Go to body worn metadata recording: {0}", bodyWornMetadata);

            try
            {
                IsJumping = true;

                // Set position of streams
                this.StreamControllers.UtcPosition = bodyWornMetadata.Position;

                // Set position of timeline
                this.TimelineViewModel.Position = bodyWornMetadata.Position;

                //Timeline filtering behaves as expected but might be confusing. In theory, we should not need to do any filtering here, but
                // For some reason, both the aggregated stream controller is considering cameras with no badyworn data and also wrong camera
                if (this.TimelineViewModel.Cameras?.Count() > 1)
                {
                    // Finds the timeline camera whose CameraId matches the item. The result can be
                    // null if none matches.
                    var cameraModel = this.TimelineViewModel.Cameras.FirstOrDefault(c => new CameraId(c) == bodyWornMetadata.CameraId );
                    Log.Info("Selecting camera of the body worn recording: {0}", cameraModel);
                    // Selection is cleared first and then set to the matching camera.
                    this.TimelineViewModel.SelectCamera(null);
                    this.TimelineViewModel.SelectCamera(cameraModel);
                }
            }
            finally
            {
                // The reset is queued on the UI thread instead of done here. Anything that runs
                // synchronously while the positions are being set still sees IsJumping as true.
                this.dispatcherService.BeginDispatchOnUIThread(() => IsJumping = false);
            }
        }

        /// <summary>
        /// Only changes to Cameras or EndDate trigger a new fetch, and other properties are
        /// ignored.
        /// </summary>
        private void TimelineViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(this.TimelineViewModel.Cameras):
                {
                    RefreshBodyWornMetaDataTimelineIcons();
                    return;
                }
                case nameof(this.TimelineViewModel.EndDate):
                {
                    RefreshBodyWornMetaDataTimelineIcons();
                    return;
                }
            }
        }

        /// <summary>
        /// Saves only when the dialog returns true, and a null result counts as a cancel. The
        /// assigned category IDs are sent for the event with the item's server and sequence ID. On
        /// success the timeline pages refresh; on a non-fatal error it logs the error and shows a
        /// message box. CancellationToken.None means Unregister does not stop the save.
        /// </summary>
        private async Task EditEventAsync(BodyWornMetadataInfo bodyWornMetadata)
        {
            var editEventViewModel = this.editEventDialogProvider(new EditEventDialogParameters(bodyWornMetadata));
            if (
                this.viewService.ShowDialog<EditEventDialog>(this, editEventViewModel)
                    .GetValueOrDefault(false))
            {
                try
                {
                    await this.recordedEventFacade.UpdateEventCategoriesAsync(
                        new IdDto((Guid)bodyWornMetadata.ServerId, bodyWornMetadata.SequenceId),
                        editEventViewModel.GetAssignedEventCategories().Convert(e => e.EventCategoryId),
                        CancellationToken.None);
                    this.TimelineViewModel?.RefreshTimelinePages(true);
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    Log.Error(ex);
                    this.viewService.ShowMessageBoxWithTelemetry(
                        this,
                        Resources.EditEventDialog_Edit_Failed,
                        Resources.BodywornMetadataControlView_EditEvent,
                        MessageBoxButton.OK,
                        MessageBoxImage.Error,
                        UserInteractionTelemetryResources.FailedToEditEvent);
                }
            }
        }

        /// <summary>
        /// Does not reload; it only flags that ReloadCommand is needed.
        /// </summary>
        private void OnEventCategoriesChanged(EventCategoriesChangedArgs e)
        {
            this.RequireRefresh = true;
        }

        private void OnEventCategoriesChanged(EventCategoriesAppliedArgs e)
        {
            this.RequireRefresh = true;
        }

        /// <summary>
        /// Re-filters the stored list without contacting the server. UpdateColor runs on every
        /// visible item even when the set itself is unchanged.
        /// </summary>
        private void OnTimelineFilterChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            var filteredMetaInfo = this.unfilteredMetaDataInfo
                .Where(metaDataInfo => !IsFilteredOut(metaDataInfo)).ToList();

            if (!this.MetadataInfo.SequenceEqual(filteredMetaInfo))
            {
                this.MetadataInfo.Clear();
                this.MetadataInfo.AddRange(filteredMetaInfo);
            }

            filteredMetaInfo.ForEach(
                m =>
                {
                    m.UpdateColor();
                });

            this.ShowBodyWornMetadataIcon = filteredMetaInfo.Count != 0;
        }

        /// <summary>
        /// An item is hidden only when its event type name is in the filter and it has no
        /// categories or every category's FilterKey is also in the filter. For example, with the
        /// filter {Motion, CatA}, a Motion item tagged [CatA] is hidden, one tagged [CatA, CatB] is
        /// shown, and an item of any type not in the filter is always shown.
        /// </summary>
        private bool IsFilteredOut(BodyWornMetadataInfo metaDataInfo)
        {
            var timelineFilter = this.recordingUserSettings.TimelineFilter;
            var noEventCategories = metaDataInfo.EventCategories == null
                                    || metaDataInfo.EventCategories.Count() == 0
                                    || metaDataInfo.EventCategories.All(c => timelineFilter.Contains(c.FilterKey));
            return timelineFilter.Contains(metaDataInfo.RecordedEventType?.Name) && noEventCategories;
        }

        #endregion
    }
}
