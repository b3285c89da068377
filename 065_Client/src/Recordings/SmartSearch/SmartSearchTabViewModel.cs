/*
 * Runs a smart-search tab. The user picks a camera through navigation, draws an include polygon
 * over its video and sets a date-time interval, and the search itself runs in the injected
 * timeline module. The results can then be browsed, deleted, bookmarked or handed to the export
 * module. The constructor registers that module with the aggregated timeline, builds the commands
 * and switches off view, hotspot and playback navigation. OnLoaded/OnUnloaded and
 * OnTabAdded/OnTabRemoved subscribe and unsubscribe in matching pairs. While a search is running,
 * navigating to another view or closing the tab first asks for confirmation and then cancels and
 * clears the search.
 */
using Client.Common.UI.Controls.TimeLine;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Controls.PolygonOverlay;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Telvonex.UI.UIDispatcher;
using Client.Application.Hotkey;
using Client.Application.Settings;
using Client.Common.Cache;
using Client.Common.Cache.Bookmark;
using Client.Common.Cache.Cameras;
using Client.Common.Cameras.Data;
using Client.Common.Telemetering;
using Client.Common.UI;
using Client.Common.UI.Controls.DateTimePicker;
using Client.Common.UI.Controls.Streaming;
using Client.Common.UI.Customization;
using Client.Views;
using Client.Common.Cache.Permission;
using Client.Common.UI.Controls;
using Client.Tabs.Settings;
using Client.Themes.Svg;
using Client.Views.Cameras;
using CameraViewModel = Client.Views.Cameras.CameraViewModel;
using Client.Views.Tab;
using Client.Views.Tab.Hotkey;
using Client.Views.Tab.Navigation;
using Client.Views.Tab.Playback;
using Client.Views.Tab.Playback.Bookmark;
using Client.Properties;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using CA.Core.Telemetering;
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Video.CameraInstallation;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;
using ICameraNavigationGroupPlugin = Client.Views.Tab.Navigation.ICameraNavigationGroupPlugin;
using IViewModelService = Client.Views.Tab.IViewModelService;

namespace Client.Recordings.SmartSearch
{
    public sealed class SmartSearchTabViewModel : NavigationTabViewModelBase
    {
        /// <summary>
        /// Index of the results page in the tab's page selector. SelectedTabIndex compares against
        /// it to lock or hide the polygon, and TrySearchInternal switches to it once a search has
        /// been started.
        /// </summary>
        private const int ResultTab = 1;

        /// <summary>
        /// Builds a bookmark dialog view model from parameters. The add flow and the edit flow each
        /// call it with parameters from their own GetDialogParametersAsync overload.
        /// </summary>
        private readonly Func<BookmarkDialogParameters, IBookmarkDialogViewModel> bookmarkDialogProvider;
        /// <summary>
        /// Used only by ShowPolygon, to report a zoom factor of 1 for cameras without dewarp
        /// support after their zoom is centred.
        /// </summary>
        private readonly IZoomNotificationService zoomNotificationService;
        /// <summary>
        /// Kept for SetFocusOnWindow, which queues the focus call on the UI thread.
        /// </summary>
        private readonly IDispatcherService dispatcherService;
        /// <summary>
        /// Wraps each bookmark add, update and remove call in a progress display that carries
        /// title, message and error text.
        /// </summary>
        private readonly IProgressService progressService;
        private readonly IBookmarkFacade bookmarkFacade;
        /// <summary>
        /// Source for the bookmarks that overlap each result, and for the existing bookmark names
        /// used to build a unique default name.
        /// </summary>
        private readonly IBookmarkCacheService bookmarkCacheService;
        private readonly IViewService viewService;
        /// <summary>
        /// Its FlushPerformed event refreshes Name, and GetTabName looks up the initial camera in
        /// it.
        /// </summary>
        private readonly ICameraCacheService cameraCache;
        /// <summary>
        /// Reports whether a camera records to a Telvonex Recorder, which decides whether the
        /// recording lock option is disabled in the bookmark dialogs.
        /// </summary>
        private readonly ICameraRecordingStorageFacade cameraRecordingStorageFacade;

        /// <summary>
        /// Every CanExecute lambda below reads SelectedResults or Configuration only when it is
        /// evaluated. So the order in which commands and state are created here does not affect
        /// them, as long as both properties exist before the view first queries the commands.
        /// </summary>
        public SmartSearchTabViewModel(
            ICameraNavigationGroupPlugin cameraNavigationGroupPlugin,
            IAggregatedTimelineViewModel aggregatedTimelineViewModel,
            IUserPermissionsCacheService permissionsCacheService,
            IViewModelService viewModelService,
            IZoomNotificationService zoomNotificationService,
            IDispatcherService dispatcherService,
            IProgressService progressService,
            Func<BookmarkDialogParameters, IBookmarkDialogViewModel> bookmarkDialogProvider,
            IBookmarkFacade bookmarkFacade,
            IBookmarkCacheService bookmarkCacheService,
            IViewService viewService,
            ISmartSearchTimelineModule smartSearchTimelineModule,
            INavigationHotkeyService navigationHotkeyService,
            ICameraCacheService cameraCache,
            INavigationViewModel navigationViewModel,
            IPolygonOverlayControlViewModel polygonOverlayControlViewModel,
            IGeneralUserSettings generalUserSettings,
            IBreadcrumbBarViewModel breadcrumbBarViewModel,
            ICameraRecordingStorageFacade cameraRecordingStorageFacade,
            ITelemetryConfigurationService telemetryConfigurationService,
            ICustomizationClientSettings clientSettings)
            : base(
                navigationHotkeyService,
                aggregatedTimelineViewModel,
                dispatcherService,
                permissionsCacheService,
                viewModelService,
                breadcrumbBarViewModel,
                generalUserSettings,
                navigationViewModel,
                telemetryConfigurationService,
                clientSettings)
        {
            this.zoomNotificationService = zoomNotificationService;
            this.dispatcherService = dispatcherService;
            this.progressService = progressService;
            this.bookmarkDialogProvider = bookmarkDialogProvider;
            this.bookmarkFacade = bookmarkFacade;
            this.bookmarkCacheService = bookmarkCacheService;
            this.viewService = viewService;
            this.cameraCache = cameraCache;

            navigationViewModel.IsLockDisabled = true;

            SmartSearchTimelineModule = smartSearchTimelineModule;

            // Registering the module lets the timeline draw the search results. Camera names are
            // hidden because the tab only ever shows one camera.
            AggregatedTimelineViewModel.TimelineViewModel.IsShowingCameraNames = false;
            AggregatedTimelineViewModel.TimelineViewModel.RegisterModule(SmartSearchTimelineModule);
            // The module and the export timeline module share the same request list, so the module
            // can see which requests are already queued for export.
            SmartSearchTimelineModule.ExportList = AggregatedTimelineViewModel.ExportTimelineModule.Requests;

            IconTemplateKey = IconKeys.SmartSearchIconTemplate;

            // The default interval is the two hours ending at the timeline's end date. For
            // example, an end of 14:00 gives 12:00–14:00, both shown in local time.
            DateTimeIntervalSelectorViewModel = new DateTimeIntervalSelectorViewModel(AggregatedTimelineViewModel.TimelineViewModel.EndDate.AddHours(-2).ToLocalTime(),
                AggregatedTimelineViewModel.TimelineViewModel.EndDate.ToLocalTime());

            var selectedInterval = DateTimeIntervalSelectorViewModel.SelectedInterval;
            // These start and end values are local times taken from the selector.
            // TrySearchInternal overwrites them with UTC values every time a search starts.
            Configuration = new SmartSearchConfiguration
            {
                End = selectedInterval.EndDateTime,
                Start = selectedInterval.StartDateTime,
            };

            PolygonOverlayControlViewModel = polygonOverlayControlViewModel;
            this.cameraRecordingStorageFacade = cameraRecordingStorageFacade;
            // No excluded areas are allowed, so the overlay offers only the include polygon that
            // becomes the detection area.
            PolygonOverlayControlViewModel.NumberOfExcludedAreas = 0;

            // Seeds the overlay with the configuration's current detection area and an empty
            // exclusion list.
            PolygonOverlayControlViewModel.InitializePolygons(Configuration.DetectionArea, []);

            ToggleSmallObjectsComparisonCommand = new RelayCommand(ToggleSmallObjectsComparison);
            // Stays disabled until the NavigatedView setter has put a camera into the
            // configuration.
            SearchCommand = new RelayCommand(Search, () => Configuration?.Camera != null);
            // Cancelling also clears the selection. The command is enabled only while a search
            // runs, and SmartSearchServiceOnPropertyChanged forces a requery whenever IsSearching
            // changes.
            CancelCommand = new RelayCommand(() =>
                                     {
                                         smartSearchTimelineModule.Cancel();
                                         SelectedResults.Clear();
                                     }, ()
                                     => smartSearchTimelineModule.IsSearching);
            GoToCommand = new RelayCommand(GoToResult);
            // Enabled when a result row is passed as the parameter, or when no row is passed but
            // something is selected.
            DeleteResultCommand = new RelayCommand(DeleteResult, o => o is SmartSearchResultModel || SelectedResults.Any());
            SelectedResults = [];
            // Adding a bookmark needs exactly one selected result, because AddBookmarkAsync builds
            // the dialog from the first selected item.
            AddBookmarkCommand = new RelayCommandAsync(AddBookmarkAsync, () => SelectedResults.Count == 1);
            // Editing needs one selected result whose time span overlaps exactly one cached
            // bookmark, which is the one EditBookmarkAsync opens.
            EditBookmarkCommand = new RelayCommandAsync(EditBookmarkAsync,
                () => SelectedResults.Count == 1 && GetBookmarks(SelectedResults.Cast<SmartSearchResultModel>()).Count == 1);
            // Enabled when any selected result overlaps at least one cached bookmark.
            DeleteBookmarkCommand = new RelayCommandAsync(DeleteBookmarksAsync, () => GetBookmarks(SelectedResults.Cast<SmartSearchResultModel>()).Any());
            // Both export commands forward the current selection to the matching command of the
            // export timeline module, including its CanExecute check.
            AddToExportListCommand = new RelayCommand(() => AggregatedTimelineViewModel.ExportTimelineModule.AddSmartSearchResultsToExportListCommand.Execute(SelectedResults.Cast<SmartSearchResultModel>()),
                () => AggregatedTimelineViewModel.ExportTimelineModule.AddSmartSearchResultsToExportListCommand.CanExecute(SelectedResults.Cast<SmartSearchResultModel>()));
            RemoveFromExportListCommand = new RelayCommand(() => AggregatedTimelineViewModel.ExportTimelineModule.RemoveFromExportListCommand.Execute(SelectedResults.Cast<SmartSearchResultModel>()),
                () => AggregatedTimelineViewModel.ExportTimelineModule.RemoveFromExportListCommand.CanExecute(SelectedResults.Cast<SmartSearchResultModel>()));

            // The tab starts on the search page with the polygon shown and editable. The video
            // size is infinite until a camera reports a real size.
            IsPolygonShowing = true;
            IsPlaybackMode = true;
            IsPolygonEnabled = true;
            IsSmallObjectsFilterComparisonVisible = false;
            VideoSurfaceSize = new BindableSize(double.PositiveInfinity, double.PositiveInfinity);

            // Turning off view, hotspot and playback navigation leaves camera navigation as the
            // only way to choose the searched source.
            NavigationConfiguration.IsViewNavigationEnabled = false;
            NavigationConfiguration.IsHotspotNavigationEnabled = false;
            NavigationConfiguration.IsPlaybackNavigationEnabled = false;
            cameraNavigationGroupPlugin.ForceServerRoot = true;
            SetNavigationPlugins(cameraNavigationGroupPlugin);
        }

        public override TabIdentifier Identifier => TabIdentifier.SmartSearch;

        public override string TelemetryName => UserInteractionTelemetryResources.SmartSearch;

        public override string AutomationId => "smart_search";

        public override string HelpTopic => "smart-search";

        /// <summary>
        /// Gets and sets the TabViewModel NavigatedView property. When set the view model sets the
        /// Configuration camera to that from that is set to camera navigation and sets up the
        /// polygon overlay.
        /// </summary>
        public override ViewBase NavigatedView
        {
            get => base.NavigatedView;
            set
            {
                if (value is CameraViewModel cameraViewModel)
                {
                    // The searched camera always follows the navigated view. While the polygon is
                    // shown, the camera view's own interaction is disabled.
                    Configuration.Camera = cameraViewModel.ViewFrame.Camera;
                    cameraViewModel.IsInteractionDisabled = IsPolygonShowing;

                    // A size that is NaN, zero or negative is replaced with infinity in both
                    // dimensions. For example, a width of 0 and a height of 480 gives infinity by
                    // infinity.
                    if (double.IsNaN(cameraViewModel.VideoSurfaceSize.Width) ||
                        double.IsNaN(cameraViewModel.VideoSurfaceSize.Height) ||
                        cameraViewModel.VideoSurfaceSize.Width <= 0 ||
                        cameraViewModel.VideoSurfaceSize.Height <= 0)
                    {
                        VideoSurfaceSize.Height = double.PositiveInfinity;
                        VideoSurfaceSize.Width = double.PositiveInfinity;
                    }
                    else
                    {
                        VideoSurfaceSize.Height = cameraViewModel.VideoSurfaceSize.Height;
                        VideoSurfaceSize.Width = cameraViewModel.VideoSurfaceSize.Width;
                    }

                    // Results from the previous camera are cleared, and every binding is refreshed
                    // so that Name, Configuration and the polygon state pick up the new view.
                    SmartSearchTimelineModule.Clear();
                    NotifyAllPropertiesChanged();
                }
                else
                {
                    // Any view that is not a camera clears the camera, which disables
                    // SearchCommand.
                    Configuration.Camera = null;
                }

                // The base view is assigned last, after Configuration and the video size have been
                // updated for the new view.
                base.NavigatedView = value;
            }
        }

        /// <summary>
        /// Recomputed on every read. OnTabAdded and UpdateViewTabName raise its change
        /// notification.
        /// </summary>
        public string Name => GetTabName();

        public ISmartSearchTimelineModule SmartSearchTimelineModule { get; }

        /// <summary>
        /// Typed as object so the view can bind a multi-selection to it. The commands cast each
        /// item to SmartSearchResultModel, so the collection must hold only such results.
        /// </summary>
        public ObservableCollection<object> SelectedResults
        {
            get => Get<ObservableCollection<object>>();
            set => Set(value);
        }

        /// <summary>
        /// The same instance is kept and changed in place by the NavigatedView setter and by
        /// TrySearchInternal. The setter is only used in the constructor.
        /// </summary>
        public SmartSearchConfiguration Configuration
        {
            get => Get<SmartSearchConfiguration>();
            private set => Set(value);
        }

        public IDateTimeIntervalSelectorViewModel DateTimeIntervalSelectorViewModel { get; }

        public ICommand ToggleSmallObjectsComparisonCommand { get; }

        public ICommand SearchCommand { get; }

        public ICommand CancelCommand { get; }

        public ICommand GoToCommand { get; }

        public ICommand DeleteResultCommand { get; }

        public ICommand AddBookmarkCommand { get; }

        public ICommand EditBookmarkCommand { get; }

        public ICommand DeleteBookmarkCommand { get; }

        public ICommand AddToExportListCommand { get; }

        public ICommand RemoveFromExportListCommand { get; }

        public int SelectedTabIndex
        {
            get => Get<int>();
            // The side effects run before Set, and they run even when the value has not changed.
            set
            {
                // Selecting the results page, index 1, locks polygon editing and hides the polygon
                // unless IsPolygonInResultTabShowing is set. Any other index shows the polygon
                // again and makes it editable.
                if (value == ResultTab)
                {
                    if (!IsPolygonInResultTabShowing)
                    {
                        HidePolygon();
                    }

                    IsPolygonEnabled = false;
                }
                else
                {
                    ShowPolygon();
                    IsPolygonEnabled = true;
                }

                Set(value);
            }
        }

        public bool IsPolygonShowing
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsPolygonEnabled
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsSmallObjectsFilterComparisonVisible
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsPolygonInResultTabShowing
        {
            get => Get<bool>();
            // The value is stored first and then shows or hides the polygon. This does not check
            // SelectedTabIndex, so it acts on whichever page is current.
            set
            {
                Set(value);
                if (value)
                {
                    ShowPolygon();
                }
                else
                {
                    HidePolygon();
                }
            }
        }

        public IPolygonOverlayControlViewModel PolygonOverlayControlViewModel { get; }

        /// <summary>
        /// The NavigatedView setter changes this object in place, while
        /// NavigatedViewOnPropertyChanged replaces it with the camera view's own size object.
        /// </summary>
        public BindableSize VideoSurfaceSize
        {
            get => Get<BindableSize>();
            set => Set(value);
        }

        /// <inheritdoc/>
        public override void OnTabAdded()
        {
            // The subscription here pairs with the unsubscription in OnTabRemoved. Name is raised
            // at once because the tab may already resolve a camera name from InitialCameraId.
            base.OnTabAdded();
            cameraCache.FlushPerformed += UpdateViewTabName;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Name)));
        }

        /// <summary>
        /// Returns true to allow removal. Confirmation is requested only when removal is not forced
        /// and a search is running, and OK allows the removal.
        /// </summary>
        public override bool OnTabRemoving(bool isForced = false)
        {
            if (isForced || !SmartSearchTimelineModule.IsSearching)
            {
                return base.OnTabRemoving(isForced);
            }

            return viewService.ShowMessageBoxWithTelemetry(this,
                       Resources.SmartSearchTabViewModel_TabRemovingWarning,
                       Name,
                       MessageBoxButton.OKCancel,
                       MessageBoxImage.Warning,
                       UserInteractionTelemetryResources.ClosingTheTabWillCancelTheSearch)
                   == MessageBoxResult.OK;
        }

        public override void OnTabRemoved()
        {
            base.OnTabRemoved();
            cameraCache.FlushPerformed -= UpdateViewTabName;
            // Cancel runs before Clear, so a running search is stopped before its results are
            // emptied.
            SmartSearchTimelineModule.Cancel();
            SmartSearchTimelineModule.Clear();
        }

        public override void OnLoaded()
        {
            base.OnLoaded();
            // These handlers are attached on every load and detached in OnUnloaded, so each load
            // adds exactly one subscription.
            SmartSearchTimelineModule.PropertyChanged += SmartSearchServiceOnPropertyChanged;
            AggregatedTimelineViewModel.TimelineViewModel.PropertyChanged += TimelineViewModelOnPropertyChanged;

            UpdateTreeViewMode(false, true);
            // Calling the handler directly syncs the selector's end date with the timeline right
            // away, instead of waiting for the next EndDate change.
            TimelineViewModelOnPropertyChanged(this, new PropertyChangedEventArgs(nameof(ITimelineViewModel.EndDate)));
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            SmartSearchTimelineModule.PropertyChanged -= SmartSearchServiceOnPropertyChanged;
            AggregatedTimelineViewModel.TimelineViewModel.PropertyChanged -= TimelineViewModelOnPropertyChanged;
        }

        /// <summary>
        /// Returning false blocks the navigation. The running search is cancelled and cleared only
        /// after the user confirms with OK, and without a running search navigation proceeds at
        /// once.
        /// </summary>
        protected override bool OnNavigatingToView(ViewBase view)
        {
            if (SmartSearchTimelineModule.IsSearching)
            {
                var result = viewService.ShowMessageBoxWithTelemetry(this,
                    Resources.SmartSearchTabViewModel_NavigateWarning,
                    Name,
                    MessageBoxButton.OKCancel,
                    MessageBoxImage.Warning,
                    UserInteractionTelemetryResources.NavigateToAnotherCameraWillCancelTheSearch);

                if (result != MessageBoxResult.OK)
                {
                    return false;
                }

                SmartSearchTimelineModule.Cancel();
                SmartSearchTimelineModule.Clear();
            }

            return true;
        }

        protected override void OnHotKeyTriggered(object sender, HotkeyEventArgs e)
        {
            // Hotkeys are ignored while this tab is inactive or has not been navigated to. The
            // trace entry records both flags.
            if (!IsActive || !IsNavigatedTo)
            {
                Log.Trace(() => $"Hotkey '{e.Name}' ignored: IsActive={IsActive}, IsNavigatedTo={IsNavigatedTo}", nameof(OnHotKeyTriggered));
                return;
            }

            base.OnHotKeyTriggered(sender, e);
        }

        protected override void NavigatedViewOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.NavigatedViewOnPropertyChanged(sender, e);
            // Only VideoSurfaceSize changes coming from a camera view are mirrored. The cast
            // expects the camera view's size object to be a BindableSize.
            if (e.PropertyName != nameof(CameraViewModel.VideoSurfaceSize))
            {
                return;
            }

            if (sender is not CameraViewModel cameraViewModel)
            {
                return;
            }

            VideoSurfaceSize = (BindableSize)cameraViewModel.VideoSurfaceSize;
        }

        private void Search()
        {
            // A false result from TrySearchInternal leads only to a generic warning box. Faults of
            // the started search task are handled by CrashOnFaulted instead.
            if (!TrySearchInternal())
            {
                _ = viewService.ShowMessageBoxWithTelemetry(
                    this,
                    Resources.SmartSearchWentWrong,
                    Resources.SmartSearchError,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning,
                    UserInteractionTelemetryResources.FailedToSmartSearch);
            }
        }

        private bool TrySearchInternal()
        {
            // Each null check below logs which input was missing and returns false before the
            // search starts.
            var selectedInterval = DateTimeIntervalSelectorViewModel?.SelectedInterval;
            if (selectedInterval == null || Configuration == null)
            {
                Log.Warn($"Smart Search could not start, {(selectedInterval == null ? nameof(DateTimeIntervalSelectorViewModel.SelectedInterval) : nameof(Configuration))} was null.");
                return false;
            }

            // The interval is taken from the selector again and converted to UTC, replacing the
            // local values set in the constructor.
            Configuration.Start = selectedInterval.StartDateTime.ToUniversalTime();
            Configuration.End = selectedInterval.EndDateTime.ToUniversalTime();

            var timelineEnd = AggregatedTimelineViewModel?.TimelineViewModel?.EndDate;

            if (timelineEnd == null)
            {
                Log.Warn($"Smart Search could not start, {nameof(ITimelineViewModel.EndDate)} was null.");
                return false;
            }

            // The end is clamped to the timeline's end date, so the search never covers time past
            // it.
            if (Configuration.End > timelineEnd)
            {
                Configuration.End = timelineEnd.Value;
            }

            // The timeline jumps to the middle of the interval. For example, 10:00–12:00 gives a
            // half of one hour and a centre of 11:00. If Start is later than the timeline end, the
            // centre lies past it and the jump goes to the timeline end instead.
            var halfInterval = TimeSpan.FromTicks((Configuration.End - Configuration.Start).Ticks / 2);
            var center = Configuration.Start + halfInterval;
            AggregatedTimelineViewModel.GoToPosition(center <= timelineEnd ? center : timelineEnd);

            // ToList copies the current include polygon into the configuration as the detection
            // area.
            var polygons = PolygonOverlayControlViewModel?.IncludePolygon?.ToList();
            if (polygons == null)
            {
                Log.Warn($"Smart Search could not start, {nameof(IPolygonOverlayControlViewModel.IncludePolygon)} was null.");
                return false;
            }

            Configuration.DetectionArea = polygons;

            // The old selection is cleared before new results arrive, so the commands do not act
            // on results from an earlier search.
            SelectedResults?.Clear();
            if (SmartSearchTimelineModule == null)
            {
                Log.Warn($"Smart Search could not start, {nameof(ISmartSearchTimelineModule)} was null.");
                return false;
            }

            // The search is started without awaiting it. Switching to the results page hides the
            // polygon through the SelectedTabIndex setter, and the timeline zooms to the length of
            // the interval.
            SmartSearchTimelineModule.SearchAsync(Configuration).CrashOnFaulted();
            SelectedTabIndex = ResultTab;
            AggregatedTimelineViewModel.TimelineViewModel.ZoomToSize(Configuration.End - Configuration.Start);
            return true;
        }

        private void GoToResult(object o)
        {
            // An explicit row parameter takes priority; otherwise the first selected item is used.
            // With nothing selected, the method does nothing.
            var result = o as SmartSearchResultModel ?? (SmartSearchResultModel)SelectedResults.FirstOrDefault();

            if (result == null)
            {
                return;
            }

            AggregatedTimelineViewModel.GoToPosition(result.Start);
        }

        private void DeleteResult(object o)
        {
            // Several results are removed when the clicked row belongs to a selection of more than
            // one item, or when no row is passed and more than one item is selected. For example,
            // with three selected, clicking one of them removes all three, while clicking an
            // unselected row removes only that row.
            var removeMany = SelectedResults.Contains(o) && SelectedResults.Count > 1 || (o == null && SelectedResults.Count > 1);
            // The wording of the confirmation matches what will be removed, and only Yes proceeds.
            var warningText = removeMany ? Resources.SmartSearchTabViewModel_DeleteWarningMany : Resources.SmartSearchTabViewModel_DeleteWarningOne;
            var result = viewService.ShowMessageBoxWithTelemetry(
                this,
                warningText,
                Resources.SmartSearch,
                MessageBoxButton.YesNo,
                MessageBoxImage.Warning,
                UserInteractionTelemetryResources.RemoveSmartSearchResult);

            if (result != MessageBoxResult.Yes)
            {
                return;
            }

            if (removeMany)
            {
                SmartSearchTimelineModule.Remove(SelectedResults.Cast<SmartSearchResultModel>().ToList());
                SelectedResults.Clear();
            }
            else
            {
                if (o is SmartSearchResultModel resultModel)
                {
                    // Only the clicked result is removed from the module and from the selection,
                    // if it was selected.
                    SmartSearchTimelineModule.Remove([resultModel]);
                    SelectedResults.Remove(o);
                }
                else
                {
                    // With no row passed and at most one item selected, that single selected
                    // result, if there is one, is removed.
                    if (SelectedResults.Any())
                    {
                        SmartSearchTimelineModule.Remove(SelectedResults.Cast<SmartSearchResultModel>().ToList());
                        SelectedResults.Clear();
                    }
                }
            }
        }

        private async Task EditBookmarkAsync()
        {
            // EditBookmarkCommand allows this only when exactly one bookmark overlaps the
            // selection, and that bookmark is the one being edited.
            var bookmarks = GetBookmarks(SelectedResults.Cast<SmartSearchResultModel>());
            var bookmark = bookmarks.First();
            var dialogViewModel = bookmarkDialogProvider(await GetDialogParametersAsync(bookmark));

            var result = viewService.ShowDialog<BookmarkDialog>(this, dialogViewModel);
            // Only a confirmed dialog sends an update. The update keeps the bookmark's server, id,
            // version, creation date and time, and changes only name, description and recording
            // lock.
            if (result == true)
            {
                var uiResponse = await progressService.ShowProgressWithTelemetryAsync(
                                     this,
                                     async (model, ct) =>
                                     {
                                         model.Title = Resources.Bookmark_Title;
                                         model.Message = Resources.Bookmark_Update;
                                         model.AddErrorMessage<Exception>(Resources.Bookmark_Update_Failed);
                                         var updateBookmarkDto = new BookmarkDto(bookmark.ServerId, bookmark.Id, bookmark.Version)
                                         {
                                             CameraId = bookmark.CameraId.DatabaseId,
                                             Name = dialogViewModel.Name,
                                             Description = dialogViewModel.Description,
                                             RecordingLock = dialogViewModel.RecordingLock,
                                             CreationDate = bookmark.CreationDate,
                                             Time = bookmark.Time,
                                         };

                                         return await bookmarkFacade.UpdateBookmarkAsync(new ServerIdDto(bookmark.CameraId.ServerId), updateBookmarkDto, ct);
                                     },
                                     UserInteractionTelemetryResources.UpdatingBookmark);

                // Only a response that reports the bookmark as not updated triggers the error box.
                // A null response gets no message here.
                if (uiResponse != null && !uiResponse.IsBookmarkUpdated)
                {
                    viewService.ShowMessageBoxWithTelemetry(
                        this,
                        Resources.Bookmark_Update_Failed,
                        Resources.Bookmark_Title,
                        MessageBoxButton.OK,
                        MessageBoxImage.Error,
                        UserInteractionTelemetryResources.FailedToUpdateBookmark);
                }
            }

            // Focus goes back to the owner window whether or not the dialog was confirmed.
            SetFocusOnWindow();
        }

        /// <summary>
        /// Collects the cached bookmarks that overlap each result's span, from Start to Start plus
        /// Duration, always for the configured camera. The list is not deduplicated, so a bookmark
        /// that overlaps two results appears twice.
        /// </summary>
        private IReadOnlyList<BookmarkInfo> GetBookmarks(IEnumerable<SmartSearchResultModel> results)
        {
            var bookmarks = new List<BookmarkInfo>();
            foreach (var resultModel in results)
            {
                bookmarks.AddRange(bookmarkCacheService.GetBookmarkInfoList([this.Configuration.Camera], resultModel.Start, resultModel.Start + resultModel.Duration,
                    AggregatedTimelineViewModel.TimelineViewModel.EndDate));
            }

            return bookmarks;
        }
        
        private async Task DeleteBookmarksAsync()
        {
            var bookmarksToDelete = GetBookmarks(SelectedResults.Cast<SmartSearchResultModel>());
            // The singular warning is used only when exactly one bookmark was found. OK is
            // required to go on.
            var result = viewService.ShowMessageBoxWithTelemetry(this,
                bookmarksToDelete.Count == 1 ? Resources.Bookmark_DeleteWarning_Single : Resources.Bookmark_DeleteWarning,
                Resources.Bookmark_Title,
                MessageBoxButton.OKCancel,
                MessageBoxImage.Warning,
                UserInteractionTelemetryResources.RemoveBookmark);

            if (result != MessageBoxResult.OK)
            {
                return;
            }

            await progressService.ShowProgressWithTelemetryAsync(
                this,
                async (model, ct) =>
                {
                    model.Title = Resources.Bookmark_Title;
                    model.Message = Resources.Bookmark_Remove;
                    model.AddErrorMessage<Exception>(Resources.Bookmark_Remove_Failed);

                    // Bookmarks without an Id are skipped. If none remain, the progress task ends
                    // without a server call.
                    var idsToRemove = bookmarksToDelete.Where(b => b.Id.HasValue).Select(b => new IdDto(b.CameraId.ServerId, b.Id!.Value)).ToList();
                    if (!idsToRemove.Any())
                    {
                        return;
                    }

                    await bookmarkFacade.RemoveBookmarksAsync(idsToRemove, ct);
                },
                UserInteractionTelemetryResources.RemovingBookmark);

            SetFocusOnWindow();
        }
        
        private async Task AddBookmarkAsync()
        {
            // The playback state is captured first, so the finally block resumes playback only if
            // this method paused it.
            var wasPaused = AggregatedTimelineViewModel.IsPaused;
            var selectedResult = SelectedResults.Cast<SmartSearchResultModel>().First();

            try
            {
                if (!wasPaused)
                {
                    AggregatedTimelineViewModel.StreamControllers.Pause(true);
                }

                var bookmarkDialogParameters = await GetDialogParametersAsync(selectedResult);
                if (bookmarkDialogParameters == null)
                {
                    // A null result means the selected item has no camera. This early return, like
                    // a cancelled dialog, skips SetFocusOnWindow but still resumes playback.
                    return;
                }

                var dialogViewModel = bookmarkDialogProvider(bookmarkDialogParameters);

                if (viewService.ShowDialog<BookmarkDialog>(this, dialogViewModel) == false)
                {
                    return;
                }

                // The new bookmark takes its camera, server and time from the dialog parameters,
                // so it is placed at the result's start. Name, description and lock come from the
                // dialog.
                var bookmarkDto = new BookmarkDto(bookmarkDialogParameters.ServerId)
                {
                    CameraId = bookmarkDialogParameters.CameraId,
                    Time = bookmarkDialogParameters.Time,
                    Description = dialogViewModel.Description,
                    Name = dialogViewModel.Name,
                    RecordingLock = dialogViewModel.RecordingLock,
                };

                var result = await progressService.ShowProgressWithTelemetryAsync(
                    this,
                    (model, ct) =>
                    {
                        model.Title = Resources.Bookmark_Title;
                        model.Message = Resources.Bookmark_Add;
                        model.AddErrorMessage<Exception>(Resources.Bookmark_Add_Failed);

                        return bookmarkFacade.AddBookmarkAsync(bookmarkDto, ct);
                    },
                    UserInteractionTelemetryResources.RemoveBookmark);

                // As with updates, only a non-null result that reports failure shows the error
                // box.
                if (result != null && !result.IsBookmarkAdded)
                {
                    viewService.ShowMessageBoxWithTelemetry(
                        this,
                        Resources.Bookmark_Add_Failed,
                        Resources.Bookmark_Title,
                        MessageBoxButton.OK,
                        MessageBoxImage.Error,
                        UserInteractionTelemetryResources.FailedToAddBookmark);
                }
            }
            finally
            {
                if (!wasPaused)
                {
                    AggregatedTimelineViewModel.StreamControllers.Play(true);
                }
            }

            SetFocusOnWindow();
        }

        private void HidePolygon()
        {
            // Hiding the polygon gives the camera view its interaction back.
            // InvalidateRequerySuggested re-evaluates the command states after the change.
            if (NavigatedView is CameraViewModel cameraViewModel)
            {
                cameraViewModel.IsInteractionDisabled = false;
            }

            IsPolygonShowing = false;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsPolygonShowing)));
            CommandManager.InvalidateRequerySuggested();
        }

        private void ShowPolygon()
        {
            // Before the overlay reappears, the video is returned to its unzoomed view. Dewarp
            // cameras reset their dewarp zoom, while other cameras centre the zoom at factor 1 and
            // tell the zoom service for the current render surface.
            if (NavigatedView is CameraViewModel cameraViewModel)
            {
                if (cameraViewModel.ViewFrame.IsDewarpSupported)
                {
                    cameraViewModel.CameraStreamViewModel.SmoothVideoViewModel.StreamController?.DewarpController?.ResetZoom();
                }
                else
                {
                    cameraViewModel.CameraStreamViewModel.SmoothVideoViewModel.StreamController?.CenterZoom(1d);
                    zoomNotificationService.Notify(cameraViewModel.CameraStreamViewModel.SmoothVideoViewModel.CurrentRenderSurfaceId, 1d);
                }

                cameraViewModel.IsInteractionDisabled = true;
            }

            IsPolygonShowing = true;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsPolygonShowing)));
            CommandManager.InvalidateRequerySuggested();
        }

        private string GetTabName()
        {
            // The name comes from the navigated view's frame, then from the cached initial camera,
            // and otherwise falls back to the generic smart-search text.
            if (NavigatedView != null)
            {
                return NavigatedView.LayoutItem?.ViewFrame?.Name ?? Resources.SmartSearch;
            }

            if (NavigationConfiguration.InitialCameraId != null)
            {
                return cameraCache.FindCamera(NavigationConfiguration.InitialCameraId)?.Name ?? Resources.SmartSearch;
            }

            return Resources.SmartSearch;
        }

        private async Task<BookmarkDialogParameters> GetDialogParametersAsync(SmartSearchResultModel result)
        {
            // A null return tells AddBookmarkAsync to stop without opening a dialog.
            if (result.Camera == null)
            {
                return null;
            }

            // The default name is derived from the camera name and made unique among all cached
            // bookmark names.
            var bookmarkName = bookmarkCacheService.Bookmarks.Select(bookmark => bookmark.Name).GetUniqueName(result.Camera.Name);

            // Recording lock is not supported for cameras that don't use Telvonex Recorder as storage
            var telvonexRecorderStorage = await cameraRecordingStorageFacade.TryGetTelvonexRecorderAsync(result.Camera.ConvertToCameraIdDto(), CancellationToken.None);
            // Disabled only when the camera has an Id and no Telvonex Recorder was found; a camera
            // without an Id keeps the option enabled.
            var isRecordingLockDisabled = result.Camera.Id.HasValue && telvonexRecorderStorage == null;

            return new BookmarkDialogParameters(
                result.Camera.Id,
                result.Camera.ServerId,
                bookmarkName,
                result.Camera.Name,
                result.Start,
                isRecordingLockDisabled,
                true,
                false);
        }

        private async Task<BookmarkDialogParameters> GetDialogParametersAsync(BookmarkInfo bookmark)
        {
            var telvonexRecorderStorage = await cameraRecordingStorageFacade.TryGetTelvonexRecorderAsync(new CameraIdDto(bookmark.CameraId.ServerId, bookmark.CameraId.DatabaseId), CancellationToken.None);
            // The lock option is disabled when the camera has no Telvonex Recorder, or when the
            // bookmark is already locked.
            var isRecordingLockDisabled = telvonexRecorderStorage == null || bookmark.IsRecordingLocked;
            return new BookmarkDialogParameters(
                bookmark.Id,
                bookmark.Version,
                bookmark.CameraId.DatabaseId,
                new ServerId(bookmark.CameraId.ServerId),
                bookmark.Name,
                bookmark.Description,
                bookmark.Name,
                bookmark.Time,
                bookmark.IsRecordingLocked,
                isRecordingLockDisabled,
                true,
                false);
        }

        private void SetFocusOnWindow()
        {
            // Focusing is queued on the UI thread instead of run inline, and nothing happens if
            // the view or its owner cannot be found.
            dispatcherService.BeginDispatchOnUIThread(() =>
            {
                View?.FindOwner()?.Focus();
            });
        }

        private void SmartSearchServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsSearching affects command states, such as CancelCommand. All other module
            // changes are ignored here.
            if (e.PropertyName != nameof(ISmartSearchTimelineModule.IsSearching))
            {
                return;
            }

            CommandManager.InvalidateRequerySuggested();
        }

        private void TimelineViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(ITimelineViewModel.EndDate))
            {
                return;
            }

            // The selector's upper limit is set to midnight after the timeline's end. It takes the
            // date part, adds one day and converts to local time, so a 15:30 end allows picking up
            // to the start of the next day.
            DateTimeIntervalSelectorViewModel.EndDate = AggregatedTimelineViewModel.TimelineViewModel.EndDate.Date.AddDays(1).ToLocalTime();
        }
        
        private void ToggleSmallObjectsComparison()
        {
            // Shows or hides the small-object filter comparison on each execution.
            IsSmallObjectsFilterComparisonVisible = !IsSmallObjectsFilterComparisonVisible;
        }
        
        private void UpdateViewTabName(object sender, FlushPerformedEventArgs e)
        {
            // The cached camera names may have changed after a flush, so the tab title is re-read.
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Name)));
        }
    }
}
