/*
 * View model for a tab that searches one camera's recordings for motion inside a drawn polygon
 * over a chosen time interval, then lists the matches for navigation, deletion, bookmarking and
 * export. The constructor hands the timeline's result and export collections to the search
 * service, so results the service produces appear on the timeline without copying. Navigating to a
 * camera view sets the search camera and clears old results. Search converts the picker interval
 * to UTC, snapshots the polygon into the configuration and starts the service. OnLoaded and
 * OnUnloaded attach and detach the service and timeline handlers and must stay paired, and whether
 * the polygon is shown follows the selected sub-tab.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Controls.PolygonOverlay;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using Client.Application.Settings;
using Client.Application.Workspace;
using Client.Common;
using Client.Common.Cache.Bookmark;
using Client.Common.Cache.Cameras;
using Client.Common.Cameras.Data;
using Client.Common.UI;
using Client.Common.UI.Controls.DateTimePicker;
using Client.Common.UI.Controls.Streaming;
using Client.Properties;
using Client.Recording.Bookmarks;
using Client.Recording.Bookmarks.Private;
using Client.Tabs.Settings;
using Client.Themes.Svg;
using Client.Views;
using Client.Views.Cameras;
using CameraViewModel = Client.Views.Cameras.CameraViewModel;
using Client.Views.Navigation;
using Client.Views.Navigation.Basic;
using Client.Views.Navigation.Hotkey;
using Client.Views.Navigation.Playback;
using Client.Views.Navigation.Tree;
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Video.Bookmarks;
using IViewCacheService = Client.Common.Cache.Views.IViewCacheService;
using BookmarkDialogParameters = Client.Recording.Bookmarks.BookmarkDialogParameters;

namespace Client.SmartSearch
{
    /// <summary>
    /// Smart search tab view model.
    /// [SMART SEARCH] The goal of the smart search is to enable camera operators to quickly find
    ///                relevant video footage as well as aid in investigations of past events.
    ///                It is a query that analyzes recordings and reports instances of movement
    ///                in the designated area of those recordings matching the designated levels
    ///                of sensitivity and object size. Finding matches for such a query is a
    ///                computationally intensive task that requires dedicated processing capacity
    ///                for decoding and analyzing the actual video.
    /// </summary>
    public sealed class SmartSearchTabViewModel : NavigationTabViewModelBase
    {
        /// <summary>
        /// Index of the results sub-tab. SelectedTabIndex compares against it to hide or disable
        /// the polygon, and Search switches to it once a search starts.
        /// </summary>
        private const Int32 ResultTab = 1;

        /// <summary>
        /// Factory that builds the bookmark dialog view model. The add path passes parameters from
        /// the result overload of GetDialogParameters and the edit path passes parameters from the
        /// bookmark overload.
        /// </summary>
        private readonly Func<BookmarkDialogParameters, IBookmarkDialogViewModel> _bookmarkDialogProvider;
        private readonly IZoomNotificationService zoomNotificationService;
        private readonly IDispatcherService dispatcherService;
        private readonly IProgressService progressService;
        private readonly IBookmarkFacade _bookmarkFacade;
        private readonly IBookmarkCacheService _bookmarkCacheService;
        private readonly IViewService viewService;
        private readonly ICameraCacheService cameraCache;

        /// <summary>
        /// Creates a new instance of <see cref="SmartSearchTabViewModel"/>.
        /// </summary>
        public SmartSearchTabViewModel(
          IAggregatedTimelineViewModel aggregatedTimelineViewModel,
          IWorkspacePermissionsCache permissionsCache,
          IBasicNavigationViewModel basicNavigationViewModel,
          ISidebarNavigationViewModel sidebarNavigationViewModel,
          IViewRootService viewRootService,
          IViewModelService viewModelService,
          Func<CameraModel, CameraItemModel> cameraItemProvider,
          IZoomNotificationService zoomNotificationService,
          IDispatcherService dispatcherService,
          IProgressService progressService,
          Func<BookmarkDialogParameters, IBookmarkDialogViewModel> bookmarkDialogProvider,
          IBookmarkFacade bookmarkFacade,
          IBookmarkCacheService bookmarkCacheService,
          IViewService viewService,
          ISmartSearchService smartSearchService,
          INavigationHotkeyService navigationHotkeyService,
          ICameraCacheService cameraCache,
          IViewCacheService viewCacheService,
          IPolygonOverlayControlViewModel polygonOverlayControlViewModel,
          IGeneralUserSettings generalUserSettings,
          IBreadcrumbBarViewModel breadcrumbBarViewModel)
          : base(
            navigationHotkeyService,
            aggregatedTimelineViewModel,
            dispatcherService,
            permissionsCache,
            cameraCache,
            viewCacheService,
            basicNavigationViewModel,
            sidebarNavigationViewModel,
            viewRootService,
            viewModelService,
            cameraItemProvider,
            breadcrumbBarViewModel,
            generalUserSettings)
        {
            this.zoomNotificationService = zoomNotificationService;
            this.dispatcherService = dispatcherService;
            this.progressService = progressService;
            _bookmarkDialogProvider = bookmarkDialogProvider;
            _bookmarkFacade = bookmarkFacade;
            _bookmarkCacheService = bookmarkCacheService;
            this.viewService = viewService;
            this.cameraCache = cameraCache;

            // [SMART SEARCH] Start
            SmartSearchService = smartSearchService;
            // Camera names are hidden and smart search display is switched on, because this tab's
            // timeline shows only the searched camera.
            AggregatedTimelineViewModel.TimelineViewModel.IsShowingCameraNames = false;
            AggregatedTimelineViewModel.TimelineViewModel.IsSmartSearchEnabled = true;
            // The service writes into the timeline's own collections, so results and export
            // entries added or removed by the service show on the timeline directly.
            SmartSearchService.Results = AggregatedTimelineViewModel.TimelineViewModel.SmartSearchResults;
            SmartSearchService.ExportList = AggregatedTimelineViewModel.TimelineViewModel.ExportList;

            IconTemplateKey = IconKeys.SmartSearchIconTemplate;

            // Default interval is the last two hours up to the timeline end. For example, an end
            // of 14:00 gives 12:00 to 14:00, both converted to local time because the picker works
            // in local time; Search converts them back to UTC.
            var endDate = AggregatedTimelineViewModel.TimelineViewModel.EndDate.AddHours(-2).ToLocalTime();
            DateTimeIntervalSelectorViewModel = new DateTimeIntervalSelectorViewModel(endDate, AggregatedTimelineViewModel.TimelineViewModel.EndDate.ToLocalTime());
            var interval = DateTimeIntervalSelectorViewModel.SelectedInterval;

            // Start and End hold the picker's local times until the first Search, which overwrites
            // them with UTC values.
            Configuration = new SmartSearchConfiguration
            {
                End = interval.EndDateTime,
                Start = interval.StartDateTime
            };

            PolygonOverlayControlViewModel = polygonOverlayControlViewModel;
            // The polygon editor starts with no excluded areas and uses the configuration's
            // detection area as its include polygon, so the drawn shape is the area that gets
            // searched.
            PolygonOverlayControlViewModel.NumberOfExcludedAreas = 0;
            PolygonOverlayControlViewModel.InitializePolygons(
                Configuration.DetectionArea,
                new List<List<Point>>());

            SearchCommand = new RelayCommand(Search);
            // Cancel is enabled only while a search runs; SmartSearchServiceOnPropertyChanged
            // re-queries command state whenever IsSearching changes, so the button follows the
            // search. Cancelling also clears the selection.
            CancelCommand = new RelayCommand(() =>
            {
                smartSearchService.Cancel();
                SelectedResults.Clear();
            }, () => smartSearchService.IsSearching);
            GoToCommand = new RelayCommand(GoToResult);
            // Enabled when the parameter is a result row or something is selected. The predicate
            // reads SelectedResults only when evaluated, which happens after the collection is
            // assigned on the next line.
            DeleteResultCommand = new RelayCommand(DeleteResult, o => o is SmartSearchResultModel || SelectedResults.Any());
            SelectedResults = new ObservableCollection<object>();

            // Adding needs exactly one selected result. Editing also needs exactly one bookmark
            // overlapping it. Deleting needs at least one overlapping bookmark. GetBookmarks
            // queries the bookmark cache each time these predicates run.
            AddBookmarkCommand = new RelayCommandAsync(AddBookmarkAsync, () => SelectedResults.Count == 1);
            EditBookmarkCommand = new RelayCommandAsync(EditBookmarkAsync, () => SelectedResults.Count == 1 && GetBookmarks(SelectedResults.Cast<SmartSearchResultModel>()).Count == 1);
            DeleteBookmarkCommand = new RelayCommandAsync(DeleteBookmarksAsync, () => GetBookmarks(SelectedResults.Cast<SmartSearchResultModel>()).Any());

            // The three export commands forward the selection to the timeline's matching commands,
            // for both Execute and CanExecute. The selection must hold only result models, because
            // Cast throws when it meets any other item during enumeration.
            ExportCommand = new RelayCommand(() =>
            {
                AggregatedTimelineViewModel.TimelineViewModel.ExportCommand.Execute(SelectedResults.Cast<SmartSearchResultModel>());
            }, () =>
            {
                return AggregatedTimelineViewModel.TimelineViewModel.ExportCommand.CanExecute(SelectedResults.Cast<SmartSearchResultModel>());
            });

            AddToExportListCommand = new RelayCommand(() =>
            {
                AggregatedTimelineViewModel.TimelineViewModel.AddToExportListCommand.Execute(SelectedResults.Cast<SmartSearchResultModel>());
            }, () =>
            {
                return AggregatedTimelineViewModel.TimelineViewModel.AddToExportListCommand.CanExecute(SelectedResults.Cast<SmartSearchResultModel>());
            });

            RemoveFromExportListCommand = new RelayCommand(() =>
            {
                AggregatedTimelineViewModel.TimelineViewModel.RemoveFromExportListCommand.Execute(SelectedResults.Cast<SmartSearchResultModel>());
            }, () =>
            {
                return AggregatedTimelineViewModel.TimelineViewModel.RemoveFromExportListCommand.CanExecute(SelectedResults.Cast<SmartSearchResultModel>());
            });

            // The tab opens on the search settings with the polygon visible and editable. An
            // infinite video surface size means no maximum until a camera view reports its real
            // size.
            IsPolygonShowing = true;
            IsPlaybackMode = true;
            IsPolygonEnabled = true;
            VideoSurfaceSize = new BindableSize(Double.PositiveInfinity, Double.PositiveInfinity);

            // View, hotspot and playback navigation are switched off, so the tab stays on the
            // single camera being searched.
            NavigationConfiguration.IsViewNavigationEnabled = false;
            NavigationConfiguration.IsHotspotNavigationEnabled = false;
            NavigationConfiguration.IsPlaybackNavigationEnabled = false;
            // [SMART SEARCH] End
        }

        /// <summary>
        /// Returns the tab identifier.
        /// </summary>
        public override TabIdentifier Identifier => TabIdentifier.SmartSearch;

        /// <summary>
        /// Gets the help identifier
        /// </summary>
        public override String HelpTopic => "smart_search.html";

        public override String TelemetryName => Client.Common.Telemetering.UserInteractionTelemetryResources.SmartSearch;

        public override String AutomationId => "smart_search";

        /// <summary>
        /// Gets or sets the navigated view for the tab (not null).
        /// </summary>
        /// <remarks>
        /// The view is typically navigated to using <see cref="ViewService" /> and <see cref="ViewModelNavigationService" />.
        /// </remarks>
        public override ViewBase NavigatedView
        {
            get => base.NavigatedView;
            set
            {
                // Only camera views change search state. The camera becomes the search target, and
                // video interaction is blocked while the polygon is shown so that clicks draw the
                // polygon. The view's surface size is copied, or reset to infinity when it is NaN
                // or not positive. Earlier results belonged to the previous camera and are
                // cleared, and all bindings, including Name, are refreshed. The base setter runs
                // afterwards for every view type.
                if (value is CameraViewModel cameraView)
                {
                    Configuration.Camera = cameraView.ViewFrame.Camera;
                    cameraView.IsInteractionDisabled = IsPolygonShowing;

                    if (Double.IsNaN(cameraView.VideoSurfaceSize.Width) || Double.IsNaN(cameraView.VideoSurfaceSize.Height) ||
                        cameraView.VideoSurfaceSize.Width <= 0 || cameraView.VideoSurfaceSize.Height <= 0)
                    {
                        VideoSurfaceSize.Height = Double.PositiveInfinity;
                        VideoSurfaceSize.Width = Double.PositiveInfinity;
                    }
                    else
                    {
                        VideoSurfaceSize.Height = cameraView.VideoSurfaceSize.Height;
                        VideoSurfaceSize.Width = cameraView.VideoSurfaceSize.Width;
                    }

                    SmartSearchService.Clear();
                    NotifyAllPropertiesChanged();
                }

                base.NavigatedView = value;
            }
        }

        /// <summary>
        /// Gets the name of the tab (not null).
        /// </summary>
        public String Name => GetTabName();

        /// <summary>
        /// The Smart Search service.
        /// </summary>
        public ISmartSearchService SmartSearchService { get; }

        /// <summary>
        /// The selected results in the grid view. ObservableCollection provided to facilitate
        /// serializing to the search results grid.  This is more of an anti-pattern in general,
        /// however it interacts well with our commands and not the <see cref="ListBox.SelectedItem"/>
        /// property.
        /// </summary>
        public ObservableCollection<object> SelectedResults
        {
            get => Get<ObservableCollection<object>>();
            set => Set(value);

        }

        /// <summary>
        /// The configuration that is used to search the recordings.
        /// </summary>
        public SmartSearchConfiguration Configuration
        {
            get => Get<SmartSearchConfiguration>();
            private set => Set(value);
        }

        /// <summary>
        /// The date time picker.
        /// </summary>
        public IDateTimeIntervalSelectorViewModel DateTimeIntervalSelectorViewModel { get; }

        /// <summary>
        /// Gets the command for performing a smart search with the given configuration.
        /// </summary>
        public ICommand SearchCommand { get; }

        /// <summary>
        /// Gets the command for cancelling the search.
        /// </summary>
        public ICommand CancelCommand { get; }

        /// <summary>
        /// Gets the navigation command for navigating to a search result.
        /// </summary>
        public ICommand GoToCommand { get; }

        /// <summary>
        /// Gets the navigation command for deleting a search result.
        /// </summary>
        public ICommand DeleteResultCommand { get; }

        /// <summary>
        /// Gets the command for adding a bookmark for selected search reuslts.
        /// </summary>
        public ICommand AddBookmarkCommand { get; }

        /// <summary>
        /// Gets the command for editing a bookmark for selected search reuslts.
        /// </summary>
        public ICommand EditBookmarkCommand { get; }

        /// <summary>
        /// Gets the command for deleating bookmarks for selected search reuslts.
        /// </summary>
        public ICommand DeleteBookmarkCommand { get; }

        /// <summary>
        /// Gets the command for exporting selected search reuslts.
        /// </summary>
        public ICommand ExportCommand { get; }

        /// <summary>
        /// Gets the command for adding selected search reuslts in export list.
        /// </summary>
        public ICommand AddToExportListCommand { get; }
        
        /// <summary>
        /// Gets the command for removing selected search reuslts from export list.
        /// </summary>
        public ICommand RemoveFromExportListCommand { get; }

        /// <summary>
        /// Gets or sets the currently selected tab index.
        /// </summary>
        public Int32 SelectedTabIndex
        {
            get => Get<Int32>();
            set
            {
                // On the results tab the polygon stays visible only if the user opted to show it
                // there, and it is never editable. Any other tab shows the polygon and makes it
                // editable again. The index is stored after the show or hide work is done.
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

        /// <summary>
        /// Gets or sets whether the polygon is showing.
        /// </summary>
        public Boolean IsPolygonShowing
        {
            get => Get<Boolean>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets whether the polygon is enabled.
        /// </summary>
        public Boolean IsPolygonEnabled
        {
            get => Get<Boolean>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets whether the polygon is showing in the result tab.
        /// </summary>
        public Boolean IsPolygonInResultTabShowing
        {
            get => Get<Boolean>();
            set
            {
                // The flag is stored first, then the polygon is shown or hidden to match it. This
                // setter does not check which tab is selected.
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

        /// <summary>
        /// Gets the polygon overlay control view model.
        /// </summary>
        public IPolygonOverlayControlViewModel PolygonOverlayControlViewModel { get; }

        /// <summary>
        /// Gets or sets the size of the video surface. A size
        /// of infinity means no maximum.
        /// </summary>
        public BindableSize VideoSurfaceSize
        {
            get => Get<BindableSize>();
            set => Set(value);
        }

        /// <summary>
        /// Checks if tab is allowed to be removed. Can display a message box if necessary.
        /// </summary>
        /// <param name="isForced">[optional] True if forced removal, false if user initiated</param>
        /// <returns>true if the tab is OK to be removed</returns>
        public override Boolean OnTabRemoving(Boolean isForced = false)
        {
            // Forced removal and idle tabs go to the base check. During a search the user must
            // confirm, and OK returns true directly without consulting the base check.
            if(isForced || !SmartSearchService.IsSearching)
            {
                return base.OnTabRemoving(isForced);
            }

            return viewService.ShowMessageBox(this, Resources.SmartSearchTabViewModel_TabRemovingWarning,
                                                                            Name,
                                                                            MessageBoxButton.OKCancel,
                                                                            MessageBoxImage.Exclamation) == MessageBoxResult.OK;
        }

        /// <summary>
        /// Notifies that the tab was removed.
        /// </summary>
        public override void OnTabRemoved()
        {
            // Any search still running is cancelled and the shared result collections are emptied,
            // so the timeline keeps no results from a removed tab.
            base.OnTabRemoved();
            SmartSearchService.Cancel();
            SmartSearchService.Clear();
        }

        /// <summary>
        /// Notifies that the tab is loaded (to subscribe to events).
        /// </summary>
        public override void OnLoaded()
        {
            base.OnLoaded();

            // Subscribing here and unsubscribing in OnUnloaded keeps the service and timeline from
            // holding handlers of an unloaded tab.
            SmartSearchService.Subscribe();
            SmartSearchService.PropertyChanged += SmartSearchServiceOnPropertyChanged;
            AggregatedTimelineViewModel.TimelineViewModel.PropertyChanged += TimelineViewModelOnPropertyChanged;

            UpdateTreeViewMode(false, true);
            // A synthetic EndDate change sets the picker's upper bound right away instead of
            // waiting for the timeline's first real change.
            TimelineViewModelOnPropertyChanged(this, new PropertyChangedEventArgs(nameof(AggregatedTimelineViewModel.TimelineViewModel.EndDate)));
        }

        /// <summary>
        /// Notifies that the tab is unloaded (to unsubscribe from events).
        /// </summary>
        public override void OnUnloaded()
        {
            base.OnUnloaded();

            // Mirrors OnLoaded exactly; any subscription added there needs its removal here.
            SmartSearchService.Unsubscribe();
            SmartSearchService.PropertyChanged -= SmartSearchServiceOnPropertyChanged;
            AggregatedTimelineViewModel.TimelineViewModel.PropertyChanged -= TimelineViewModelOnPropertyChanged;
        }

        /// <summary>
        /// Optional override to determine if the tab should navigate to the given view or not.
        /// </summary>
        /// <remarks>Called on navigation to give the tab a chance to cancel and reject navigation (potentially creating a new tab instead).</remarks>
        /// <param name="view">The view being navigated to (not null)</param>
        /// <returns>Returns true if navigation should proceed or false if navigation is aborted</returns>
        protected override Boolean OnNavigatingToView(ViewBase view)
        {
            // Navigation proceeds freely when idle. During a search the user must confirm with OK,
            // and then the search is cancelled and its results cleared before leaving, since the
            // results would not match the new view.
            if(!SmartSearchService.IsSearching)
            {
                return true;
            }

            if(viewService.ShowMessageBox(this, Resources.SmartSearchTabViewModel_NavigateWarning,
                                                Name,
                                                MessageBoxButton.OKCancel,
                                                MessageBoxImage.Exclamation) != MessageBoxResult.OK)
            {
                return false;
            }

            SmartSearchService.Cancel();
            SmartSearchService.Clear();
            return true;
        }

        /// <summary>
        /// Method invoked when the hotkey is triggered.
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The event args</param>
        protected override void OnHotKeyTriggered(Object sender, Application.Hotkey.HotkeyEventArgs e)
        {
            // Hotkeys reach base handling only when this tab is both active and showing a
            // navigated view.
            if(!IsActive || !IsNavigatedTo)
            {
                return;
            }

            base.OnHotKeyTriggered(sender, e);
        }

        /// <summary>
        /// Called when the navigated view has a change property.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The property listed.</param>
        protected override void NavigatedViewOnPropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            base.NavigatedViewOnPropertyChanged(sender, e);

            // Only surface size changes from a camera view matter here. The property is matched by
            // name, so the camera view's property must keep the name VideoSurfaceSize. This path
            // replaces the whole size object and applies no NaN or non-positive check, unlike the
            // NavigatedView setter, which updates the existing object in place.
            if(e.PropertyName != nameof(VideoSurfaceSize) || !(sender is CameraViewModel cameraView))
            {
                return;
            }

            VideoSurfaceSize = (BindableSize)cameraView.VideoSurfaceSize;
        }

        /// <summary>
        /// Start a smart search with the current configuration.
        /// </summary>
        private void Search()
        {
            // The picker gives local times, while the configuration and timeline comparisons use
            // UTC.
            var interval = DateTimeIntervalSelectorViewModel.SelectedInterval;
            Configuration.Start = interval.StartDateTime.ToUniversalTime();
            Configuration.End = interval.EndDateTime.ToUniversalTime();

            // The end is clamped to the timeline end, so no time past the recorded range is
            // searched.
            if(Configuration.End > AggregatedTimelineViewModel.TimelineViewModel.EndDate)
            {
                Configuration.End = AggregatedTimelineViewModel.TimelineViewModel.EndDate;
            }

            // The playhead moves to the middle of the interval. For example, 10:00 to 12:00 spans
            // 2 hours, half is 1 hour, so the position is 11:00. The result is also capped at the
            // timeline end.
            var goToTime = new TimeSpan((Configuration.End - Configuration.Start).Ticks / 2);
            var goToPosition = Configuration.Start + goToTime;
            AggregatedTimelineViewModel.GoToPosition(goToPosition <= AggregatedTimelineViewModel.TimelineViewModel.EndDate ? goToPosition : AggregatedTimelineViewModel.TimelineViewModel.EndDate);

            // ToList copies the polygon points, so later edits to the overlay do not change the
            // area of the search being started.
            var detectionArea = PolygonOverlayControlViewModel.IncludePolygon.ToList();
            Configuration.DetectionArea = detectionArea;
            var configuration = Configuration;

            // The old selection refers to results the new search replaces, so it is emptied before
            // starting.
            SelectedResults.Clear();

            // The search is started without awaiting; FailOnFaulted is attached to the returned
            // task, and progress shows through the service's IsSearching and result collections.
            SmartSearchService.SearchAsync(configuration).FailOnFaulted();

            // Switching to the results tab goes through the SelectedTabIndex setter, which
            // disables the polygon and hides it unless it is set to show on the results tab. The
            // timeline is then zoomed to the searched span.
            SelectedTabIndex = ResultTab;
            AggregatedTimelineViewModel.TimelineViewModel.ZoomToSize(Configuration.End - Configuration.Start);
        }

        /// <summary>
        /// Uses the row passed as the parameter, or else the first selected item. It returns
        /// without moving when neither exists, and otherwise seeks the timeline to the result's
        /// start.
        /// </summary>
        private void GoToResult(object o)
        {
            if(!(o is SmartSearchResultModel result))
            {
                result = (SmartSearchResultModel)SelectedResults.FirstOrDefault();
                if(result == null)
                {
                    return;
                }
            }

            AggregatedTimelineViewModel.GoToPosition(result.Start);
        }

        /// <summary>
        /// Deletes many results when the clicked row is part of a multi-selection, or when no row
        /// is passed and several are selected. For example, with three rows selected, acting on one
        /// of them deletes all three, while acting on an unselected row deletes only that row. The
        /// wording of the warning follows the same choice.
        /// </summary>
        private void DeleteResult(object o)
        {
            Boolean multipleSelected = (SelectedResults.Contains(o) && SelectedResults.Count > 1) || (o == null && SelectedResults.Count > 1);
            String warningMessage = multipleSelected
                ? Resources.SmartSearchTabViewModel_DeleteWarningMany
                : Resources.SmartSearchTabViewModel_DeleteWarningOne;

            // Nothing is removed unless the user answers Yes.
            if(viewService.ShowMessageBox(this, warningMessage,
                                                                Resources.SmartSearch,
                                                                MessageBoxButton.YesNo,
                                                                MessageBoxImage.Exclamation) != MessageBoxResult.Yes)
            {
                return;
            }

            if(multipleSelected)
            {
                SmartSearchService.Remove(SelectedResults.Cast<SmartSearchResultModel>().ToList());
                SelectedResults.Clear();
                return;
            }

            if(o is SmartSearchResultModel result)
            {
                SmartSearchService.Remove(new List<SmartSearchResultModel> { result });
                SelectedResults.Remove(o);
                return;
            }

            // Reached when no row is passed and at most one is selected, so this removes the
            // single selected result if there is one.
            if(SelectedResults.Any())
            {
                SmartSearchService.Remove(SelectedResults.Cast<SmartSearchResultModel>().ToList());
                SelectedResults.Clear();
            }
        }

        /// <summary>
        /// The edit command allows this only when exactly one bookmark overlaps the one selected
        /// result, so First takes that bookmark. A dialog result of true sends an update carrying
        /// the bookmark's id and version along with its original creation date, time and sequence,
        /// while name, description and lock come from the dialog. Focus returns to the window
        /// whether or not the dialog was accepted.
        /// </summary>
        private async Task EditBookmarkAsync()
        {
            var bookmarks = GetBookmarks(SelectedResults.Cast<SmartSearchResultModel>());
            var bookmark = bookmarks.First();
            var dialogViewModel = _bookmarkDialogProvider(GetDialogParameters(bookmark));

            // open dialog
            var result = viewService.ShowDialog<BookmarkDialog>(this, dialogViewModel);

            if(result == true)
            {
                var bookmarkUpdateResult = await progressService.ShowProgressAsync<UpdateBookmarkResultDto>(this, async (model, ct) =>
                {
                    model.Title = Resources.Bookmark_Title;
                    model.Message = Resources.Bookmark_Update;
                    model.AddErrorMessage<Exception>(Resources.Bookmark_Update_Failed);

                    var request = new BookmarkDto(bookmark.ServerId, bookmark.Id, bookmark.Version)
                    {
                        CameraId = bookmark.CameraId.DatabaseId,
                        Name = dialogViewModel.Name,
                        Description = dialogViewModel.Description,
                        RecordingLock = dialogViewModel.RecordingLock,
                        CreationDate = bookmark.CreationDate,
                        Time = bookmark.Time,
                        RecordingSequenceId = bookmark.SequenceId
                    };

                    return await _bookmarkFacade.UpdateBookmarkAsync(new ServerIdDto(bookmark.CameraId.ServerId), request, ct);
                });

                // A null result skips the message; a non-null result that reports no update shows
                // a failure box.
                if(bookmarkUpdateResult != null && !bookmarkUpdateResult.IsBookmarkUpdated)
                {
                    viewService.ShowMessageBox(this, Resources.Bookmark_Update_Failed, Resources.Bookmark_Title, MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }

            SetFocusOnWindow();
        }

        /// <summary>
        /// For each result, the bookmark cache is queried for the search camera over the window
        /// from Start to Start plus Duration, bounded by the timeline end date. Matches are
        /// concatenated without removing duplicates, so a bookmark that overlaps two selected
        /// results appears twice. An empty input returns an empty list.
        /// </summary>
        private IReadOnlyList<BookmarkInfo> GetBookmarks(IEnumerable<SmartSearchResultModel> results)
        {
            var bookmarkInfos = new List<BookmarkInfo>();

            foreach(var smartSearchResultModel in results)
            {
                var start = smartSearchResultModel.Start;
                var end = start + smartSearchResultModel.Duration;
                var bookmarks = _bookmarkCacheService.GetBookmarkInfoList(new List<CameraModel> { Configuration.Camera }, start, end, AggregatedTimelineViewModel.TimelineViewModel.EndDate);
                bookmarkInfos.AddRange(bookmarks);
            }

            return bookmarkInfos;
        }

        /// <summary>
        /// The warning text is chosen by bookmark count: singular wording for exactly one, general
        /// wording otherwise. Cancelling returns before focus is restored. Bookmarks without an id
        /// are dropped, and when none remain the facade is not called at all.
        /// </summary>
        private async Task DeleteBookmarksAsync()
        {
            var bookmarksToDelete = GetBookmarks(SelectedResults.Cast<SmartSearchResultModel>());

            if(viewService.ShowMessageBox(this, bookmarksToDelete.Count == 1 ? Resources.Bookmark_DeleteWarning_Single : Resources.Bookmark_DeleteWarning,
                Resources.Bookmark_Title, MessageBoxButton.OKCancel, MessageBoxImage.Exclamation) != MessageBoxResult.OK)
            {
                return;
            }

            await progressService.ShowProgressAsync(this, async (model, ct) =>
            {
                model.Title = Resources.Bookmark_Title;
                model.Message = Resources.Bookmark_Remove;
                model.AddErrorMessage<Exception>(Resources.Bookmark_Remove_Failed);

                var bookmarkIdDtos = bookmarksToDelete.Where(b => b.Id.HasValue).Select(b => new IdDto(b.CameraId.ServerId, b.Id.Value)).ToList();

                if(!bookmarkIdDtos.Any())
                {
                    return;
                }

                await _bookmarkFacade.RemoveBookmarksAsync(bookmarkIdDtos, ct);
            });

            SetFocusOnWindow();
        }

        /// <summary>
        /// Live playback is paused while the dialog is open, and the finally block resumes it only
        /// if it was playing before. That covers early returns and exceptions as well. The new
        /// bookmark is placed at the first selected result's start time.
        /// </summary>
        private async Task AddBookmarkAsync()
        {
            var wasPaused = AggregatedTimelineViewModel.IsPaused;
            var result = SelectedResults.Cast<SmartSearchResultModel>().First();

            try
            {
                if(!wasPaused)
                {
                    AggregatedTimelineViewModel.StreamControllers.Pause();
                }

                var parameters = GetDialogParameters(result);

                // A result without a camera yields null parameters, so no dialog opens; the
                // finally block still restores playback.
                if (parameters == null)
                    return;

                var dialogViewModel = _bookmarkDialogProvider(parameters);

                // open dialog
                if (viewService.ShowDialog<BookmarkDialog>(this, dialogViewModel) == false)
                {
                    return;
                }

                // No id or version is set, so this creates a new bookmark; name, description and
                // lock come from the dialog, and camera, time and sequence come from the
                // parameters.
                var save = new BookmarkDto(parameters.ServerId)
                {
                    CameraId = parameters.CameraId,
                    Time = parameters.Time,
                    Description = dialogViewModel.Description,
                    Name = dialogViewModel.Name,
                    RecordingSequenceId = parameters.SequenceId,
                    RecordingLock = dialogViewModel.RecordingLock
                };

                var bookmarkAdded = await progressService.ShowProgressAsync<AddBookmarkResultDto>(this, (model, ct) =>
                {
                    model.Title = Resources.Bookmark_Title;
                    model.Message = Resources.Bookmark_Add;
                    model.AddErrorMessage<Exception>(Resources.Bookmark_Add_Failed);

                    return _bookmarkFacade.AddBookmarkAsync(save, ct);
                });

                if(bookmarkAdded != null && !bookmarkAdded.IsBookmarkAdded)
                {
                    viewService.ShowMessageBox(this, Resources.Bookmark_Add_Failed, Resources.Bookmark_Title, MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
            finally
            {
                if(!wasPaused)
                {
                    AggregatedTimelineViewModel.StreamControllers.Play();
                }
            }

            // Reached only when the try block runs to its end, so the early returns above leave
            // focus where it was.
            SetFocusOnWindow();
        }

        /// <summary>
        /// Gives mouse interaction back to the video and hides the overlay. The extra change
        /// notification and the requery make bindings and the CanExecute of commands refresh right
        /// away.
        /// </summary>
        private void HidePolygon()
        {
            if(NavigatedView is CameraViewModel cameraView)
            {
                cameraView.IsInteractionDisabled = false;
            }

            IsPolygonShowing = false;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsPolygonShowing)));
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// The video returns to its unzoomed view before the polygon is drawn over it. Dewarp
        /// cameras reset their dewarp zoom; other cameras center at zoom 1 and report that level to
        /// the zoom notification service for the current render surface. Interaction is then
        /// blocked so clicks go to the polygon editor.
        /// </summary>
        private void ShowPolygon()
        {
            if(NavigatedView is CameraViewModel cameraView)
            {
                if(cameraView.ViewFrame.IsDewarpSupported)
                {
                    cameraView.SmoothVideoViewModel.StreamController?.DewarpController?.ResetZoom();
                }
                else
                {
                    cameraView.SmoothVideoViewModel.StreamController?.CenterZoom(1);
                    zoomNotificationService.Notify(cameraView.SmoothVideoViewModel.CurrentRenderSurfaceId, 1);
                }

                cameraView.IsInteractionDisabled = true;
            }

            IsPolygonShowing = true;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsPolygonShowing)));
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Prefers the navigated view's frame name, then the name of the initial camera looked up
        /// in the cache, and falls back to the generic smart search title at each step.
        /// </summary>
        private String GetTabName()
        {
            if(NavigatedView != null)
            {
                return NavigatedView.LayoutItem?.ViewFrame?.Name ?? Resources.SmartSearch;
            }

            if(InitialCameraId != null)
            {
                return cameraCache.FindCamera(InitialCameraId)?.Name ?? Resources.SmartSearch;
            }


            return Resources.SmartSearch;
        }

        /// <summary>
        /// Returns null when the result has no camera, which AddBookmarkAsync treats as a reason to
        /// stop. Otherwise the proposed name comes from GetUniqueName, applied to the camera name
        /// and every cached bookmark name, and the time is the result's start.
        /// </summary>
        private BookmarkDialogParameters GetDialogParameters(SmartSearchResultModel result)
        {
            if (result.Camera == null)
            {
                return null;
            }
            var name = _bookmarkCacheService.Bookmarks.Select(bookmark => bookmark.Name).GetUniqueName(result.Camera.Name);
            return new BookmarkDialogParameters(result.Camera.Id, result.Camera.ServerId, null, name, result.Camera.Name, result.Start);
        }

        /// <summary>
        /// Carries the bookmark's id and version so the dialog edits that specific bookmark, along
        /// with its camera, server, sequence, text fields, time and lock state.
        /// </summary>
        private static BookmarkDialogParameters GetDialogParameters(BookmarkInfo bookmark)
        {
            return new BookmarkDialogParameters(bookmark.Id, bookmark.Version, bookmark.CameraId.DatabaseId, new ServerId(bookmark.CameraId.ServerId), bookmark.SequenceId, bookmark.Name, bookmark.Description, bookmark.Name, bookmark.Time, bookmark.IsRecordingLocked);
        }

        private void SetFocusOnWindow()
        {
            // Focus is queued on the UI thread rather than set at once, and the null checks skip
            // it when the tab has no view or no owner window.
            dispatcherService.BeginDispatchOnUIThread(() => View?.FindOwner()?.Focus());
        }

        private void SmartSearchServiceOnPropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            // Only IsSearching changes affect command state, so other property changes are
            // ignored.
            if(e.PropertyName != nameof(SmartSearchService.IsSearching))
            {
                return;
            }

            CommandManager.InvalidateRequerySuggested();
        }

        private void TimelineViewModelOnPropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName != nameof(AggregatedTimelineViewModel.TimelineViewModel.EndDate))
            {
                return;
            }

            // Takes the calendar day of the timeline end date, adds one day to reach the following
            // midnight and converts it to local time. For example, an end at 15:30 gives the
            // picker an upper bound at the start of the next day.
            DateTimeIntervalSelectorViewModel.EndDate = AggregatedTimelineViewModel.TimelineViewModel.EndDate.Date.AddDays(1).ToLocalTime();
        }
    }
}
