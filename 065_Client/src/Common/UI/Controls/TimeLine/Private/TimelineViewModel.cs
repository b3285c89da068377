/*
 * Drives the playback timeline: it keeps the playhead position, zoom factor, camera rows, camera
 * selection and time selections, and reports which recordings and events lie under the playhead
 * for each camera. Pages of timeline data come from a VirtualizingCollection built over a
 * PageProvider, and many properties read and write the provider's shared State object, so the
 * provider sees the same cameras, limits, zoom and end date. A position change maps to a page
 * index, then to CurrentPage, then to UpdateEvents, which raises CurrentRecordingsChanged for each
 * camera whose set changed. Handlers are attached by Register only while the view is loaded and
 * IsPlaybackMode is true; OnLoaded, OnUnloaded and the IsPlaybackMode setter drive Register and
 * Unregister. Registered modules contribute menu items, icons and filter types that are merged
 * here.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Telvonex.Core;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using CA.Core.Collections;
using Client.Application.Settings;
using Client.Common.Cameras.Data;
using Client.Common.Telemetering;
using Client.Common.UI.Controls.TimeLine.Private.ToolTip;
using Client.Common.UI.UIHelpers;
using Client.Properties;
using Client.Views.Settings;
using Client.Views.Tab;
using Client.Views.Tab.Playback.Settings;
using WindowsClientApi.Common;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Telvonex.UI.UIDispatcher;
using Client.Common.UI;
using Client.Common.UI.Controls.TimeLine.Private.Page;
using Client.Common.UI.DataVirtualization;
using MouseButtonEventArgs = System.Windows.Input.MouseButtonEventArgs;

namespace Client.Common.UI.Controls.TimeLine.Private;

internal class TimelineViewModel : ViewModelBase, ITimelineViewModel
{
    /// <summary>
    /// Zoom factors are ints, so a difference above 0.01 in CanStepZoomIn and CanStepZoomOut means
    /// the next factor differs from the current one by at least 1.
    /// </summary>
    private const double ZoomLimit = 0.01;

    private readonly IRecordingUserSettings recordingUserSettings;
    private readonly IDispatcherService dispatcherService;
    private readonly IGeneralUserSettings generalUserSettings;
    private readonly IRenderingClientSettings renderingClientSettings;
    /// <summary>
    /// Created once from the factory passed to the constructor; its State object is shared with the
    /// pages and holds most of the timeline settings exposed below.
    /// </summary>
    private readonly PageProvider pageProvider;

    /// <summary>
    /// Passed to every VirtualizingCollection built in the Cameras setter.
    /// </summary>
    private readonly TimeSpan pageTimeout = TimeSpan.FromMinutes(10);
    /// <summary>
    /// Collects icon-change invalidation requests; the constructor gives it a 500 ms delay and
    /// BatchedInvalidateVisualAsync as its batch function.
    /// </summary>
    private readonly BatchHelper invalidateBatchHelper = new();

    /// <summary>
    /// Modules in registration order; RefreshIcons and RefreshMenuItems merge in this order,
    /// GetModuleFilters in reverse.
    /// </summary>
    private readonly IConcurrentObservableCollection<ITimelineModule> modules = new ConcurrentObservableCollection<ITimelineModule>();

    public IConcurrentObservableCollection<MenuItemViewModel> MenuItems { get; } = new ConcurrentObservableCollection<MenuItemViewModel>();

    private bool isLoaded;
    /// <summary>
    /// Set while this class itself rewrites SelectedCameras, so SelectCamera and UnselectCamera
    /// calls made during that time return at once instead of touching SelectedInternalCameras
    /// again.
    /// </summary>
    private bool isSelectedCamerasChanging;

    /// <summary>
    /// Pages whose PropertyChanged is hooked to RenderStatisticPageOnPropertyChanged;
    /// UpdateRenderStatisticSubscriptions keeps it equal to the visible pages.
    /// </summary>
    private readonly HashSet<TimelinePageViewModel> renderStatisticPages = new();

    /// <summary>
    /// Only stores dependencies and creates collections; no handler is attached here, that waits
    /// for OnLoaded and Register.
    /// </summary>
    public TimelineViewModel(IRecordingUserSettings recordingUserSettings, IDispatcherService dispatcherService, IGeneralUserSettings generalUserSettings, IRenderingClientSettings renderingClientSettings, Func<ToolTipViewModel> toolTipViewModelProvider, Func<PageProvider> provider)
    {
        this.recordingUserSettings = recordingUserSettings;
        this.dispatcherService = dispatcherService;
        this.generalUserSettings = generalUserSettings;
        this.renderingClientSettings = renderingClientSettings;
        pageProvider = provider();

        // Earliest accepted position is one day after the helper's start date; the Position setter
        // rejects anything earlier.
        StartDate = TimelineHelper.StartDate.AddDays(1);
        // Runs before the dictionaries and camera collections exist, but Pages is still null here,
        // so the Position setter only stores the value and page index and queues UI work; the
        // queued UpdateEvents returns because CurrentPage is null.
        Position = EndDate.AddMinutes(-10);
        CurrentRecordings = new ConcurrentDictionary<CameraModel, IReadOnlyList<RecordingModel>>();
        CurrentEvents = new ConcurrentDictionary<CameraModel, IReadOnlyList<EventModel>>();
        InternalCameras = new ConcurrentObservableCollection<CameraTimelineRowModel>();
        FilterTypes = new ConcurrentObservableCollection<TimelineFilterViewModel>();
        SelectedInternalCameras = new ObservableCollection<object>();
        SelectedCameras = new ConcurrentObservableCollection<CameraModel>();
        ToolTipViewModel = toolTipViewModelProvider();
        // Icon changes arriving within this delay are batched into one invalidation.
        invalidateBatchHelper.Delay = TimeSpan.FromMilliseconds(500);
        invalidateBatchHelper.BatchFunc = BatchedInvalidateVisualAsync;
        // Navigates to the first selected camera only, and is enabled only while at least one
        // camera is selected.
        NavigateToSelectedCamera = new RelayCommand(() => NavigateToCameraRequest?.Invoke(this, new EventArgs<CameraModel>(SelectedCameras.FirstOrDefault())), () => SelectedCameras.Any());
        ZoomIn = new RelayCommand(StepZoomIn, CanStepZoomIn);
        ZoomOut = new RelayCommand(StepZoomOut, CanStepZoomOut);
    }

    public Guid TabGroupId
    {
        get
        {
            return Get<Guid>();
        }

        set
        {
            Set(value);
        }
    }

    public event EventHandler<EventArgs<CameraModel>> NavigateToCameraRequest;

    public event EventHandler<TimelineEventArgs> CurrentRecordingsChanged;

    public event EventHandler CamerasChanged;

    public ICommand NavigateToSelectedCamera { get; }

    public ICommand ZoomIn { get; }

    public ICommand ZoomOut { get; }

    /// <summary>
    /// Set runs before Register because Register reads IsPlaybackMode and returns when it is false;
    /// leaving playback first cancels loading pages, then detaches all handlers.
    /// </summary>
    public bool IsPlaybackMode
    {
        get
        {
            return Get<bool>();
        }

        set
        {
            Set(value);
            if (value)
            {
                Register();
            }
            else
            {
                CancelAllLoadingPages();
                Unregister();
            }
        }
    }

    public ToolTipViewModel ToolTipViewModel
    {
        get
        {
            return Get<ToolTipViewModel>();
        }

        set
        {
            Set(value);
        }
    }

    public bool IsContextMenuOpen
    {
        get
        {
            return Get<bool>();
        }

        set
        {
            Set(value);
        }
    }

    public object TargetItem
    {
        get
        {
            return Get<object>();
        }

        set
        {
            Set(value);
        }
    }

    /// <summary>
    /// The shared selection dictionary from State; AddSelection, RemoveSelection and
    /// ClearSelections lock on this same object.
    /// </summary>
    public IDictionary<CameraModel, IList<SelectionModel>> Selections
    {
        get
        {
            return pageProvider.State.Selections;
        }
    }

    public IConcurrentObservableCollection<RecordingModel> StaticRecordings
    {
        get
        {
            // ReSharper disable once InconsistentlySynchronizedField
            return pageProvider.State.StaticRecordings;
        }
    }

    public IConcurrentObservableCollection<EventModel> StaticEvents
    {
        get
        {
            // ReSharper disable once InconsistentlySynchronizedField
            return pageProvider.State.StaticEvents;
        }
    }

    public IConcurrentObservableCollection<TimelineIcon> StaticIcons
    {
        get
        {
            // ReSharper disable once InconsistentlySynchronizedField
            return pageProvider.State.StaticIcons;
        }
    }

    /// <summary>
    /// LimitStart, LimitEnd, IsAutomaticUpdateEnabled and ZoomFactor live in State rather than the
    /// view model store, so their setters raise PropertyChanged by hand.
    /// </summary>
    public DateTime? LimitStart
    {
        get
        {
            return pageProvider.State.LimitStart;
        }

        set
        {
            pageProvider.State.LimitStart = value;
            OnPropertyChanged(nameof(LimitStart));
        }
    }

    public DateTime? LimitEnd
    {
        get
        {
            return pageProvider.State.LimitEnd;
        }

        set
        {
            pageProvider.State.LimitEnd = value;
            OnPropertyChanged(nameof(LimitEnd));
        }
    }

    public bool IsAutomaticUpdateEnabled
    {
        get
        {
            return pageProvider.State.IsAutomaticUpdateEnabled;
        }

        set
        {
            pageProvider.State.IsAutomaticUpdateEnabled = value;
            OnPropertyChanged(nameof(IsAutomaticUpdateEnabled));
        }
    }

    public IConcurrentObservableCollection<TimelineIcon> Icons
    {
        get
        {
            return pageProvider.State.Icons;
        }
    }

    /// <summary>
    /// Holds, per camera, the recordings under the playhead last reported by UpdateEvents; the
    /// Cameras setter fills it with an empty list per row.
    /// </summary>
    public IDictionary<CameraModel, IReadOnlyList<RecordingModel>> CurrentRecordings { get; }

    public IDictionary<CameraModel, IReadOnlyList<EventModel>> CurrentEvents { get; }

    /// <summary>
    /// True only when some camera has at least one current event and some camera has at least one
    /// current recording; null recording lists are skipped.
    /// </summary>
    public bool HasCurrentEventsAndRecordings { get => CurrentEvents.Values.Flatten().Any() && CurrentRecordings?.Values.Where(x => x != null).Flatten().Any() == true; }

    public int ZoomFactor
    {
        get
        {
            return pageProvider.State.ZoomFactor;
        }

        set
        {
            pageProvider.State.ZoomFactor = value;
            OnPropertyChanged(nameof(ZoomFactor));
        }
    }

    public bool IsShowingCameraNames
    {
        get
        {
            return Get<bool>();
        }

        set
        {
            Set(value);
        }
    }

    public bool IsShowingMarkers
    {
        get
        {
            return Get<bool>();
        }

        // Markers open symmetrically around the playhead at 30 hours divided by the zoom factor;
        // with ZoomFactor 10 they sit 3 hours before and 3 hours after Position.
        set
        {
            if (value)
            {
                FirstMarkerPosition = Position.AddHours(-30d / ZoomFactor);
                SecondMarkerPosition = Position.AddHours(30d / ZoomFactor);
            }

            Set(value);
        }
    }

    public VirtualizingCollection<TimelinePageViewModel> Pages
    {
        get
        {
            return Get<VirtualizingCollection<TimelinePageViewModel>>();
        }

        set
        {
            Set(value);
        }
    }

    public IConcurrentObservableCollection<CameraModel> SelectedCameras
    {
        get
        {
            return Get<IConcurrentObservableCollection<CameraModel>>();
        }

        set
        {
            Set(value);
        }
    }

    public ObservableCollection<object> SelectedInternalCameras
    {
        get
        {
            return Get<ObservableCollection<object>>();
        }

        set
        {
            Set(value);
        }
    }

    public IConcurrentObservableCollection<CameraTimelineRowModel> InternalCameras { get; }


    public IReadOnlyList<CameraModel> Cameras
    {
        get
        {
            return Get<IReadOnlyList<CameraModel>>();
        }

        // A null list is stored but leaves rows, selection and pages as they were.
        set
        {
            Set(value);

            if (value == null)
            {
                return;
            }

            // Existing row models are reused by camera reference, so rows for cameras that stay
            // keep their state; only new cameras get a new CameraTimelineRowModel.
            var cameraInternalCameraRowModels = new List<CameraTimelineRowModel>();
            foreach (var camera in value)
            {
                cameraInternalCameraRowModels.Add(InternalCameras.FirstOrDefault(ic => ic.Camera == camera) ?? new CameraTimelineRowModel(camera));
            }

            // Snapshot of the selection taken before clearing, then replayed through SelectCamera;
            // cameras no longer in the list are dropped because SelectCamera finds no row, and
            // nothing is reselected while IsShowingCameraNames is false.
            var selectedCameras = SelectedCameras.ToList();

            SelectedCameras.Clear();
            SelectedInternalCameras.Clear();
            InternalCameras.Clear();
            InternalCameras.AddRange(cameraInternalCameraRowModels);
            foreach (var camera in selectedCameras)
            {
                SelectCamera(camera);
            }

            // Pages are rebuilt only on first use or when the row list differs from the one the
            // provider holds, in order and by reference; a reordered list also counts as
            // different.
            if (Pages == null || !pageProvider.State.Cameras.SequenceEqual(InternalCameras))
            {
                // Old pages are cancelled and the cleaning handler detached before the collection
                // is replaced, so the old collection stops affecting this view model.
                CancelAllLoadingPages();
                if (Pages != null)
                {
                    Pages.PageCleaning -= OnPageCleaning;
                    CurrentRecordings.Clear();
                    CurrentEvents.Clear();
                }

                pageProvider.State.Cameras = InternalCameras.ToList();
                Pages = new VirtualizingCollection<TimelinePageViewModel>(pageProvider, 1, pageTimeout);

                // UpdateEvents only handles rows whose camera is a key in both dictionaries, so
                // each row needs an entry here; a camera listed twice makes Add throw on the
                // duplicate key.
                foreach (var row in InternalCameras)
                {
                    CurrentRecordings.Add(row.Camera, new List<RecordingModel>());
                    CurrentEvents.Add(row.Camera, new List<EventModel>());
                }

                // While not loaded the handler is attached later by Register.
                if (isLoaded)
                {
                    Pages.PageCleaning += OnPageCleaning;
                }
            }

            // Always reassigns CurrentPage, even when the pages were kept, so the current page and
            // its events follow the new rows.
            CurrentPage = Pages[CurrentPageIndex];
            CamerasChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public int CurrentPageIndex
    {
        get
        {
            return Get<int>();
        }

        // An unchanged index returns early without touching CurrentPage, which is why the Position
        // setter schedules UpdateEvents itself in that case.
        set
        {
            if (value == CurrentPageIndex)
            {
                return;
            }

            Set(value);
            // Before Pages exists only the index is stored; the Cameras setter reads it when pages
            // are built.
            if (Pages == null)
            {
                return;
            }

            CurrentPage = Pages[value];
        }
    }

    public bool IsLastFetchedPage
    {
        get
        {
            return Get<bool>();
        }

        private set
        {
            Set(value);
        }
    }

    public DateTime EndDate
    {
        get
        {
            return pageProvider.State.EndDate;
        }

        set
        {
            pageProvider.State.EndDate = value;
            OnPropertyChanged(nameof(EndDate));
        }
    }

    public DateTime StartDate
    {
        get
        {
            return Get<DateTime>();
        }

        set
        {
            Set(value);
        }
    }

    public TimelinePageViewModel CurrentPage
    {
        get
        {
            return Get<TimelinePageViewModel>();
        }

        set
        {
            // The old page is unhooked before the new one is stored so only one page can drive
            // UpdateEvents through CurrentPageOnPropertyChanged.
            if (CurrentPage != null)
            {
                CurrentPage.PropertyChanged -= CurrentPageOnPropertyChanged;
            }

            Set(value);
            // While not loaded the page is stored but not hooked or evaluated; Register assigns it
            // again after loading.
            if (value == null || !isLoaded)
            {
                return;
            }

            CurrentPage.PropertyChanged += CurrentPageOnPropertyChanged;

            // Passes true because a new current page normally follows a position move.
            UpdateEvents(true);
            UpdateCurrentPageValues();
        }
    }

    /// <summary>
    /// Each statistic is a sum over all realized pages, such as "120 total, 45 rendered", not just
    /// the visible ones.
    /// </summary>
    public string AggregatedIconStatistics => GetAggregatedStatistics(page => page.TotalIconCount, page => page.RenderedIconCount);

    public string AggregatedDurationEventStatistics => GetAggregatedStatistics(page => page.TotalDurationEventCount, page => page.RenderedDurationEventCount);

    public string AggregatedRecordingStatistics => GetAggregatedStatistics(page => page.TotalRecordingCount, page => page.RenderedRecordingCount);

    public double AggregatedRenderDuration => pageProvider.State.FrameTimer.RenderDuration;

    public double AggregatedLayoutDuration => pageProvider.State.FrameTimer.LayoutDuration;

    public double AggregatedDrawDuration => pageProvider.State.FrameTimer.DrawDuration;

    public double AggregatedCompositionDuration => pageProvider.State.FrameTimer.CompositionDuration;

    public DateTime? FirstMarkerPosition
    {
        get
        {
            return Get<DateTime?>();
        }

        set
        {
            Set(value);
        }
    }

    public DateTime? SecondMarkerPosition
    {
        get
        {
            return Get<DateTime?>();
        }

        set
        {
            Set(value);
        }
    }

    public DateTime Position
    {
        get
        {
            return Get<DateTime>();
        }

        set
        {
            // The upper bound is the helper's fixed end date, not the EndDate property, so
            // positions past the last fetched data are still accepted; values outside the range
            // are logged and ignored.
            if (value < StartDate || value > TimelineHelper.EndDate)
            {
                Log.Warn("The position in the timeline is outside the accepted range: {0}", value);
                return; // Out of time range boundaries
            }

            Set(value);
            LocalPosition = value.ToLocalTime();
            var pageIndex = TimelineHelper.ToPageIndex(value);
            var indexChanged = pageIndex != CurrentPageIndex;
            CurrentPageIndex = pageIndex;
            // When the page index changes, the CurrentPageIndex and CurrentPage setters already
            // call UpdateEvents(true); within the same page nothing else would, so it is queued
            // here at Send priority.
            if (!indexChanged)
            {
                dispatcherService.BeginDispatchOnUIThread(() => UpdateEvents(true), DispatcherPriority.Send);
            }

            // Command CanExecute states depend on Position, for example the GoTo and Can checks
            // below.
            dispatcherService.BeginDispatchOnUIThread(CommandManager.InvalidateRequerySuggested);
        }
    }

    public DateTime LocalPosition
    {
        get
        {
            return Get<DateTime>();
        }

        set
        {
            Set(value);
        }
    }

    public bool IsJumping
    {
        get
        {
            return Get<bool>();
        }

        set
        {
            Set(value);
        }
    }

    public bool IsScrubbing
    {
        get
        {
            return Get<bool>();
        }

        set
        {
            Set(value);
        }
    }

    public bool IsZooming
    {
        get
        {
            return Get<bool>();
        }

        set
        {
            Set(value);
        }
    }

    public bool IsDraggingStarted
    {
        get
        {
            return Get<bool>();
        }

        set
        {
            Set(value);
        }
    }

    public bool IsScrubbingMarker
    {
        get
        {
            return Get<bool>();
        }

        set
        {
            Set(value);
        }
    }

    public bool IsLoading
    {
        get
        {
            return Get<bool>();
        }

        set
        {
            Set(value);
        }
    }

    public bool HasFilter
    {
        get
        {
            return Get<bool>();
        }

        set
        {
            Set(value);
        }
    }

    public IConcurrentObservableCollection<TimelineFilterViewModel> FilterTypes
    {
        get
        {
            return Get<IConcurrentObservableCollection<TimelineFilterViewModel>>();
        }

        set
        {
            Set(value);
        }
    }

    /// <summary>
    /// A module already registered is ignored, so repeated calls neither duplicate handlers nor
    /// reset its back-reference.
    /// </summary>
    public void RegisterModule(ITimelineModule module)
    {
        if (modules.Contains(module))
        {
            return;
        }

        module.TimelineViewModel = this;
        modules.Add(module);

        // While loaded, subscribing here is needed because Register already ran; otherwise
        // Register subscribes every module later.
        if (isLoaded)
        {
            module.MenuItems.CollectionChanged += MenuItemsOnCollectionChanged;
            module.Icons.CollectionChanged += IconsOnCollectionChanged;
            module.Register();
        }

        // Menu items and icons are rebuilt right away so the new module's entries appear even
        // before it is registered.
        RefreshMenuItems();
        RefreshIcons();
    }

    /// <summary>
    /// Handlers are detached whether or not they were attached; module.Unregister is only called
    /// when loaded, matching when Register would have called module.Register.
    /// </summary>
    public void UnregisterModule(ITimelineModule module)
    {
        modules.Remove(module);
        module.MenuItems.CollectionChanged -= MenuItemsOnCollectionChanged;
        module.Icons.CollectionChanged -= IconsOnCollectionChanged;

        if (isLoaded)
        {
            module.Unregister();
        }
    }

    public IReadOnlyList<TimelineFilterViewModel> GetModuleFilters()
    {
        var eventTypes = new List<TimelineFilterViewModel>();
        // The last registered module's filters come first; identical keys from different modules
        // produce separate entries.
        var eventStrings = modules.Reverse().SelectMany(module => module.FilterTypes);

        eventTypes.AddRange(eventStrings.Select(type => new TimelineFilterViewModel(type.Key)));
        foreach (var eventType in eventTypes)
        {
            // The user setting lists the keys that are filtered out, so a filter is checked when
            // its key is absent from it.
            eventType.IsChecked = !recordingUserSettings.TimelineFilter.Contains(eventType.FilterKey);
        }

        return eventTypes;
    }

    /// <summary>
    /// Returns null when the bound view is not a TimelineView; otherwise asks the view on the UI
    /// thread and waits for the answer.
    /// </summary>
    public DateTime? GetDateTimePositionOfContextMenu()
    {
        var elem = View?.Element;
        if (elem is not TimelineView view)
        {
            return null;
        }

        return dispatcherService.DispatchOnUIThread(() => view.GetDateTimePositionOfContextMenu());
    }

    public void SelectCamera(CameraModel camera)
    {
        // While programatically updating (isSelectedCamerasChanging == true), ignore events, since they're just confirmations that we already know happened
        if (isSelectedCamerasChanging)
        {
            return;
        }

        // A null camera clears the whole selection rather than selecting nothing.
        if (camera == null)
        {
            dispatcherService.DispatchOnUIThread(() => SelectedInternalCameras.Clear());
            return;
        }

        // Row selection is only kept while camera names are shown; the call is ignored otherwise.
        if (!IsShowingCameraNames)
        {
            return;
        }

        // The row is looked up on the calling thread but added on the UI thread, where
        // SelectedInternalCameras is changed; adding it raises
        // SelectedInternalCamerasOnCollectionChanged, which updates SelectedCameras.
        var selected = InternalCameras.FirstOrDefault(ic => ic.Camera == camera);
        dispatcherService.DispatchOnUIThread(() =>
        {
            if (selected == null)
            {
                // Ignore unknown camera.
                return;
            }

            // Selecting a camera that is already selected leaves the collection untouched and
            // raises no change.
            if (SelectedInternalCameras.Contains(selected))
            {
                return;
            }

            SelectedInternalCameras.Add(selected);
        });
    }

    public void UnselectCamera(CameraModel camera)
    {
        // While programatically updating (isSelectedCamerasChanging == true), ignore events, since they're just confirmations that we already know happened
        if (isSelectedCamerasChanging)
        {
            return;
        }

        // Unlike SelectCamera, a null camera does nothing here.
        if (camera == null)
        {
            return;
        }

        var selected = InternalCameras.FirstOrDefault(ic => ic.Camera == camera);
        dispatcherService.DispatchOnUIThread(() =>
        {
            if (selected == null)
            {
                // Ignore unknown camera.
                return;
            }

            SelectedInternalCameras.Remove(selected);
        });
    }

    /// <summary>
    /// Several selections per camera are allowed, including identical ones; the camera's list is
    /// created on first use.
    /// </summary>
    public void AddSelection(CameraModel camera, EventType? eventType, DateTime start, DateTime end)
    {
        lock (Selections)
        {
            if (!Selections.TryGetValue(camera, out var selectionList))
            {
                selectionList = new List<SelectionModel>();
                Selections.Add(camera, selectionList);
            }

            var selection = new SelectionModel(eventType, start, end);
            selectionList.Add(selection);
        }
    }

    public void RemoveSelection(CameraModel camera, EventType? eventType, DateTime start, DateTime end)
    {
        lock (Selections)
        {
            if (!Selections.TryGetValue(camera, out var selectionList))
            {
                // No selection for this camera.
                return;
            }

            // A null event type on either side matches any type, while start and end must match
            // exactly; only the first match is removed.
            var selection = selectionList.FirstOrDefault(s => (s.EventType == null || eventType == null || s.EventType == eventType) && s.Start == start && s.End == end);
            if (selection != null)
            {
                selectionList.Remove(selection);
            }

            // A camera whose last selection is removed loses its key, so the dictionary never
            // holds empty lists.
            if (!selectionList.Any())
            {
                Selections.Remove(camera);
            }
        }
    }

    public void ClearSelections()
    {
        lock (Selections)
        {
            Selections.Clear();
        }
    }

    /// <summary>
    /// Returns false when there is no current page or it lies in the future; otherwise the page
    /// collection searches forward from Position, and assigning Position moves the page and
    /// refreshes the current events.
    /// </summary>
    public bool GoToStartOfNextDurationEvent()
    {
        if (CurrentPage?.IsInFuture != false)
        {
            //No need to check the next in future dates
            return false;
        }

        var start = Pages?.GetNextDurationEventPosition(CurrentPage, CurrentPageIndex, Position);
        if (!start.HasValue)
        {
            return false;
        }

        Log.Info("Jumping to start of next duration event {0}", start.LogFormat());
        Position = start.Value;
        return true;
    }

    /// <summary>
    /// Same flow as the duration-event jump, searching forward for the next recording start.
    /// </summary>
    public bool GoToStartOfNextRecording()
    {
        if (CurrentPage?.IsInFuture != false)
        {
            //No need to check the next in future dates
            return false;
        }

        var start = Pages?.GetNextRecordingStart(CurrentPage, CurrentPageIndex, Position);
        if (!start.HasValue)
        {
            return false;
        }

        Log.Info("Jumping to start of next recording {0}", start.LogFormat());
        Position = start.Value;
        return true;
    }

    /// <summary>
    /// Forward search that takes whichever comes first of an event or recording position, as
    /// computed by the page collection.
    /// </summary>
    public bool GoToStartOfNextEventOrRecording()
    {
        if (CurrentPage?.IsInFuture != false)
        {
            //No need to check the next in future dates
            return false;
        }

        var start = Pages?.GetNextEventOrRecordingPosition(CurrentPage, CurrentPageIndex, Position);
        if (!start.HasValue)
        {
            return false;
        }

        Log.Info("Jumping to start of next event or recording {0}", start.LogFormat());
        Position = start.Value;
        return true;
    }

    /// <summary>
    /// Backward search from Position for the start of a duration event; false leaves Position
    /// unchanged.
    /// </summary>
    public bool GoToStartOfPreviousDurationEvent()
    {
        if (CurrentPage?.IsInFuture != false)
        {
            //No need to check the next in future dates
            return false;
        }

        var start = Pages?.GetPreviousDurationEventStart(CurrentPage, CurrentPageIndex, Position);
        if (!start.HasValue)
        {
            return false;
        }

        Log.Info("Jumping to start of previous duration event {0}", start.LogFormat());
        Position = start.Value;
        return true;
    }

    /// <summary>
    /// Backward search for a recording start; the page and index are passed so the collection can
    /// look beyond the current page.
    /// </summary>
    public bool GoToStartOfPreviousRecording()
    {
        if (CurrentPage?.IsInFuture != false)
        {
            //No need to check the next in future dates
            return false;
        }

        var start = Pages?.GetPreviousRecordingStart(CurrentPage, CurrentPageIndex, Position);
        if (!start.HasValue)
        {
            return false;
        }

        Log.Info("Jumping to start of previous recording {0}", start.LogFormat());
        Position = start.Value;
        return true;
    }

    /// <summary>
    /// Backward search over both events and recordings, returning false when nothing earlier
    /// exists.
    /// </summary>
    public bool GoToStartOfPreviousEventOrRecording()
    {
        if (CurrentPage?.IsInFuture != false)
        {
            //No need to check the next in future dates
            return false;
        }

        var start = Pages?.GetPreviousEventOrRecordingStart(CurrentPage, CurrentPageIndex, Position);
        if (!start.HasValue)
        {
            return false;
        }

        Log.Info("Jumping to start of previous event or recording {0}", start.LogFormat());
        Position = start.Value;
        return true;
    }

    // The Can* checks answer whether the matching GoToStartOf* call would move the position.
    public bool CanGoToStartOfNextDurationEvent()
        => CurrentPage?.IsInFuture == false && Pages?.GetNextDurationEventPosition(CurrentPage, CurrentPageIndex, Position).HasValue == true;

    /// <summary>
    /// A null CurrentPage or Pages makes each of these checks false, the same cases in which the
    /// matching GoTo call returns false.
    /// </summary>
    public bool CanGoToStartOfNextRecording()
        => CurrentPage?.IsInFuture == false && Pages?.GetNextRecordingStart(CurrentPage, CurrentPageIndex, Position).HasValue == true;

    public bool CanGoToStartOfNextEventOrRecording()
        => CurrentPage?.IsInFuture == false && Pages?.GetNextEventOrRecordingPosition(CurrentPage, CurrentPageIndex, Position).HasValue == true;

    public bool CanGoToStartOfPreviousDurationEvent()
        => CurrentPage?.IsInFuture == false && Pages?.GetPreviousDurationEventStart(CurrentPage, CurrentPageIndex, Position).HasValue == true;

    public bool CanGoToStartOfPreviousRecording()
        => CurrentPage?.IsInFuture == false && Pages?.GetPreviousRecordingStart(CurrentPage, CurrentPageIndex, Position).HasValue == true;

    public bool CanGoToStartOfPreviousEventOrRecording()
        => CurrentPage?.IsInFuture == false && Pages?.GetPreviousEventOrRecordingStart(CurrentPage, CurrentPageIndex, Position).HasValue == true;

    /// <summary>
    /// Unlike the other jumps, this search is given only the current page, not the index or
    /// Position.
    /// </summary>
    public bool GoToEndOfPreviousRecording()
    {
        if (CurrentPage?.IsInFuture != false)
        {
            //No need to check the next in future dates
            return false;
        }

        var start = Pages?.GetPreviousRecordingEnd(CurrentPage);
        if (!start.HasValue)
        {
            return false;
        }

        Log.Info("Jumping to start of previous recording {0}", start.LogFormat());
        Position = start.Value;
        return true;
    }

    /// <summary>
    /// Only acts when bound to a TimelineView; render-statistic subscriptions are moved to exactly
    /// the visible pages before they redraw.
    /// </summary>
    public void InvalidateVisual()
    {
        var view = View?.Element as TimelineView;
        if (view == null)
        {
            return;
        }

        var pages = view.GetVisiblePages().ToList();
        UpdateRenderStatisticSubscriptions(pages);

        // The frame timer is told of the invalidation before the pages redraw.
        pageProvider.State.FrameTimer.NotifyInvalidated();
        foreach (var page in pages)
        {
            page.InvalidateVisual();
        }
    }

    public void RefreshTimelinePages(bool force = false)
    {
        // EndDate moves to now even when there is no view and the method returns early.
        EndDate = DateTime.UtcNow;
        Log.Debug("Refresh timeline - Position: {0}", EndDate);
        var view = View?.Element as TimelineView;
        if (view == null)
        {
            return;
        }

        // A forced refresh discards realized pages and fetches the current page again;
        // OnPageCleaning still runs for each cleaned set and can keep visible pages.
        if (force)
        {
            Log.Debug("Refresh timeline {0} - clearing all page information", EndDate);
            if (Pages != null)
            {
                //Clean up all the realized pages to remove outdated information, only the last fetched page will be
                //preserved, since it serves to extend the dataset balance on the request. _pageCleaning events are
                //expected to be issued
                Pages.CleanUpPages(cleanLastItem: true);
                //Get current page is valid and fetch
                CurrentPage = Pages[CurrentPageIndex];
            }
        }

        var pages = Pages?.GetRealizedPages()?.Values.Flatten();
        if (pages == null)
        {
            return;
        }

        Log.Debug("Refresh timeline {0} - Refreshing all realized pages", EndDate);
        // Forced refresh reloads every realized page; otherwise each page decides whether it needs
        // an update.
        foreach (var page in pages)
        {
            if (force)
            {
                page.Update();
            }
            else
            {
                page.UpdateIfNeeded(true);
            }
        }

        // Waits on the UI thread for the view to redraw the background of visible pages.
        dispatcherService.DispatchOnUIThread(() => view.RefreshVisibleBackgroundPages());
    }

    public void StepZoomIn()
    {
        Zoom(TimelineHelper.ZoomStep);
    }

    public void StepZoomOut()
    {
        Zoom(-TimelineHelper.ZoomStep);
    }

    public bool CanStepZoomOut()
    {
        // True when stepping out would change the factor, false at the minimum where the clamp
        // keeps it the same.
        return Math.Abs(GetNextZoomFactor(-TimelineHelper.ZoomStep) - ZoomFactor) > ZoomLimit;
    }

    public bool HasRecordingOnPosition(CameraModel camera, DateTime position)
    {
        if (camera == null)
        {
            return false;
        }

        if (Pages == null)
        {
            Log.Warn("No pages found");
            return false;
        }

        // Reading the indexer can realize the page; a page that has not finished loading reports
        // no recording.
        var pageIndex = TimelineHelper.ToPageIndex(position);
        var page = Pages[pageIndex];
        if (!page.IsLoaded)
        {
            return false;
        }

        // Both ends are inclusive here, unlike UpdateEvents where a recording ending exactly at
        // the position does not count.
        return page.Rows.Where(r => r.Camera == camera).SelectMany(r => r.Recordings).Any(e => e.StartInPage <= position && e.EndInPage >= position);
    }

    public bool HasHiddenRecordingOnPosition(CameraModel camera, DateTime position)
    {
        if (camera == null || Pages == null)
        {
            return false;
        }

        var pageIndex = TimelineHelper.ToPageIndex(position);
        var page = Pages[pageIndex];
        if (!page.IsLoaded)
        {
            return false;
        }

        return page.Rows.Where(r => r.Camera == camera).SelectMany(r => r.Recordings).Any(r => r.IsHidden && r.StartInPage <= position && r.EndInPage >= position);
    }

    /// <summary>
    /// Lazily evaluated, so pages are read only while the caller enumerates. Page indexes run from
    /// the one holding end up to the one holding start inclusive; when end's index is above start's
    /// the loop yields nothing.
    /// </summary>
    public IEnumerable<EventModel> GetEventsInsideTimeRange(DateTime start, DateTime end, IEnumerable<CameraModel> selected, Func<CameraModel, bool> filter, bool eventFilter = true)
    {
        var leftPageIndex = TimelineHelper.ToPageIndex(start);
        var rightPageIndex = TimelineHelper.ToPageIndex(end);
        for (int pageIndex = rightPageIndex; pageIndex <= leftPageIndex; pageIndex++)
        {
            if (Pages == null)
            {
                Log.Warn("No pages found");
                continue;
            }

            var page = Pages[pageIndex];
            if (!page.IsLoaded)
            {
                continue;
            }

            // eventFilter chooses between the user-filtered events and all events of the row; each
            // match is passed through GetRealEventModel with the range as limits.
            var events = page.Rows.Where(row => selected.Contains(row.Camera)).Where(row => filter.Invoke(row.Camera))
                .SelectMany(row => eventFilter ? row.FilteredEvents : row.Events.ToReadOnly()).Where(e => TimelineHelper.IsInsideRange(e.StartInPage, e.EndInPage, start, end))
                .Select(e => GetRealEventModel(e, start, end));

            foreach (var model in events)
            {
                yield return model;
            }
        }
    }

    public IEnumerable<RecordingModel> GetRecordingsInsideTimeRange(DateTime start, DateTime end, IEnumerable<CameraModel> selected, Func<CameraModel, bool> filter)
    {
        // An empty camera list returns nothing without reading any page.
        if (selected.Any())
        {
            var leftPageIndex = TimelineHelper.ToPageIndex(start);
            var rightPageIndex = TimelineHelper.ToPageIndex(end);
            for (int pageIndex = rightPageIndex; pageIndex <= leftPageIndex; pageIndex++)
            {
                if (Pages == null)
                {
                    Log.Warn("No pages found");
                    continue;
                }

                var page = Pages[pageIndex];
                if (!page.IsLoaded)
                {
                    continue;
                }

                // Recordings are returned as stored in the page, without the GetRealRecordingModel
                // mapping used for events.
                var recordings = page.Rows.Where(row => selected.Contains(row.Camera)).Where(row => filter.Invoke(row.Camera))
                    .SelectMany(row => row.Recordings).Where(recording => TimelineHelper.IsInsideRange(recording.StartInPage, recording.EndInPage, start, end));

                foreach (var model in recordings)
                {
                    yield return model;
                }
            }
        }
    }

    public bool CanStepZoomIn()
    {
        // True when stepping in would change the factor, false at the maximum.
        return Math.Abs(GetNextZoomFactor(TimelineHelper.ZoomStep) - ZoomFactor) > ZoomLimit;
    }

    public EventModel GetRealEventModel(EventModel eventModel, DateTime? limitStart, DateTime? limitEnd)
    {
        return Pages.GetRealEventModel(eventModel, limitStart, limitEnd);
    }

    public RecordingModel GetRealRecordingModel(RecordingModel recordingModel, DateTime? limitStart, DateTime? limitEnd)
    {
        return Pages.GetRealRecordingModel(recordingModel, limitStart, limitEnd);
    }

    public void ZoomToSize(TimeSpan exportAreaDuration)
    {
        // Zero or negative durations cannot give a zoom factor and are ignored.
        if (exportAreaDuration.TotalMilliseconds <= 0)
        {
            return;
        }

        // Queued at ContextIdle so layout has run and ActualWidth is current; the main window
        // width is the fallback when the view has no width yet.
        dispatcherService.BeginDispatchOnUIThread(() =>
        {
            double timelineWidth;
            if (View?.Element is FrameworkElement element && element.ActualWidth > 0)
            {
                timelineWidth = element.ActualWidth;
            }
            else if (!TryGetApproximateTimelineWidth(out timelineWidth))
            {
                return;
            }

            ZoomToSizeInternal(exportAreaDuration, timelineWidth);
        }, DispatcherPriority.ContextIdle);
    }

    public override void OnLoaded()
    {
        // isLoaded must be true before Register, which returns while it is false.
        base.OnLoaded();
        EndDate = DateTime.UtcNow;
        isLoaded = true;

        // Detaching before attaching keeps a single subscription if OnLoaded runs more than once.
        pageProvider.State.FrameTimer.Measured -= FrameTimerOnMeasured;
        pageProvider.State.FrameTimer.Measured += FrameTimerOnMeasured;
        renderingClientSettings.PropertyChanged -= RenderingClientSettingsOnPropertyChanged;
        renderingClientSettings.PropertyChanged += RenderingClientSettingsOnPropertyChanged;
        UpdateFrameTimerEnabled();

        Register();
        RefreshIcons();
        RefreshMenuItems();
    }

    public override void OnUnloaded()
    {
        base.OnUnloaded();
        // Cleared first so queued settings callbacks and later Register calls see the unloaded
        // state.
        isLoaded = false;
        renderingClientSettings.PropertyChanged -= RenderingClientSettingsOnPropertyChanged;
        pageProvider.State.FrameTimer.Measured -= FrameTimerOnMeasured;
        // Measuring stops while unloaded regardless of the overlay setting; OnLoaded applies the
        // setting again.
        pageProvider.State.FrameTimer.IsEnabled = false;
        CancelAllLoadingPages();
        Unregister();
    }

    private void RenderingClientSettingsOnPropertyChanged(object sender, PropertyChangedEventArgs args)
    {
        if (args.PropertyName == nameof(IRenderingClientSettings.RenderInformationOverlayVisibility))
        {
            // Queued to the UI thread; isLoaded is checked again because the view may unload
            // before the callback runs.
            dispatcherService.BeginDispatchOnUIThread(() =>
            {
                if (!isLoaded)
                {
                    return;
                }

                UpdateFrameTimerEnabled();
            });
        }
    }

    private void UpdateFrameTimerEnabled()
    {
        // Frames are timed only when the render overlay is set to DebugVisible.
        pageProvider.State.FrameTimer.IsEnabled = renderingClientSettings.RenderInformationOverlayVisibility == RenderInformationOverlayVisibility.DebugVisible;
    }

    private void CancelAllLoadingPages()
    {
        if (Pages == null)
        {
            return;
        }

        // The realized pages are copied to a list before each is cancelled.
        var pages = Pages.GetRealizedPages().SelectMany(p => p.Value).ToList();
        foreach (var page in pages)
        {
            page.Cancel();
        }
    }

    private void Unregister()
    {
        if (Pages != null)
        {
            Pages.PageCleaning -= OnPageCleaning;
        }

        if (CurrentPage != null)
        {
            CurrentPage.PropertyChanged -= CurrentPageOnPropertyChanged;
        }

        // An empty set unhooks every page from the render statistics.
        UpdateRenderStatisticSubscriptions(Enumerable.Empty<TimelinePageViewModel>());

        SelectedInternalCameras.CollectionChanged -= SelectedInternalCamerasOnCollectionChanged;
        recordingUserSettings.TimelineFilter.CollectionChanged -= OnTimelineFilterChanged;

        foreach (var module in modules)
        {
            module.MenuItems.CollectionChanged -= MenuItemsOnCollectionChanged;
            module.Icons.CollectionChanged -= IconsOnCollectionChanged;
            module.Unregister();
        }

        // Clearing under the flag makes SelectCamera and UnselectCamera calls triggered by the
        // clear return at once, while SelectedInternalCameras keeps its rows for the next
        // Register.
        try
        {
            isSelectedCamerasChanging = true;
            SelectedCameras.Clear();
        }
        finally
        {
            isSelectedCamerasChanging = false;
        }
    }

    private void Register()
    {
        // Registers only when both loaded and in playback mode, the state that OnLoaded and the
        // IsPlaybackMode setter can each complete.
        if (!isLoaded || !IsPlaybackMode)
        {
            return;
        }

        // Unregister first so a repeated Register never attaches handlers twice.
        Unregister();

        if (Pages != null)
        {
            // Reassigning the page hooks it again, since Unregister just detached it.
            CurrentPage = Pages[CurrentPageIndex];

            Pages.PageCleaning += OnPageCleaning;
            if (CurrentPage != null)
            {
                // The position did not move, so listeners receive IsTriggeredFromPositionChange
                // false.
                UpdateEvents(false);
                RefreshTimelinePages();
                UpdateCurrentPageValues();
            }
        }

        SelectedInternalCameras.CollectionChanged += SelectedInternalCamerasOnCollectionChanged;
        recordingUserSettings.TimelineFilter.CollectionChanged += OnTimelineFilterChanged;

        foreach (var module in modules)
        {
            module.MenuItems.CollectionChanged += MenuItemsOnCollectionChanged;
            module.Icons.CollectionChanged += IconsOnCollectionChanged;
            module.Register();
        }

        try
        {
            isSelectedCamerasChanging = true;
            SelectedCameras.Clear();
            // Rebuilds the camera selection from the row selection kept across Unregister, under
            // the flag so no echo reaches SelectCamera.
            SelectedCameras.AddRange(SelectedInternalCameras.Cast<CameraTimelineRowModel>().Select(r => r.Camera).ToList());
        }
        finally
        {
            isSelectedCamerasChanging = false;
        }
    }

    private int GetNextZoomFactor(int change)
    {
        // The step grows with the current factor: it is multiplied by 1 + floor(ZoomFactor / 5),
        // so at factor 4 a step s stays s, at 5 it becomes 2s and at 12 it becomes 3s; the result
        // is then clamped between the helper's minimum and maximum.
        change *= 1 + (int)Math.Floor(ZoomFactor / 5d);
        var newFactor = Math.Min(Math.Max(TimelineHelper.MinZoomFactor, ZoomFactor + change), TimelineHelper.MaxZoomFactor);
        return newFactor;
    }

    private void Zoom(int change)
    {
        ZoomFactor = GetNextZoomFactor(change);
    }

    private void UpdateCurrentPageValues()
    {
        // Copies the page's loading state; callers make sure CurrentPage is not null.
        IsLoading = CurrentPage.IsLoading;
        IsLastFetchedPage = CurrentPage.IsLastFetchedPage;
        // Only the last fetched page can extend EndDate, and only forward, to the page's
        // EndOfEvents.
        if (IsLastFetchedPage)
        {
            if (CurrentPage.EndOfEvents != null && CurrentPage.EndOfEvents > EndDate)
            {
                EndDate = CurrentPage.EndOfEvents.Value;
            }
        }
    }

    private void UpdateEvents(bool isPositionChange)
    {
        // The page and position are read once so the whole pass uses one consistent snapshot.
        var page = CurrentPage;
        if (page == null)
        {
            return;
        }

        var pos = Position;
        var arguments = new List<TimelineEventArgs>();
        foreach (var row in page.Rows)
        {
            if (CurrentEvents.ContainsKey(row.Camera) && CurrentRecordings.ContainsKey(row.Camera))
            {
                var currentEvents = CurrentEvents[row.Camera];
                var currentRecordings = CurrentRecordings[row.Camera];
                var events = new List<EventModel>();
                var recordings = new List<RecordingModel>();
                // Past EndDate the lists stay empty, so every camera with earlier content reports
                // a change to nothing.
                if (pos <= EndDate)
                {
                    // An item counts when it has begun at or before pos and has not ended by pos;
                    // for a recording from 10:00 to 10:05, pos 10:00 matches and pos 10:05 does
                    // not. Missing start or end is open-ended.
                    events = row.FilteredEvents.Where(e => (e.Start == null || e.Start <= pos) && (e.End == null || e.End > pos)).ToList();
                    recordings = row.Recordings.Where(e => (e.Start == null || e.Start <= pos) && (e.End == null || e.End > pos)).ToList();
                }

                // Only cameras whose lists changed get an entry, so a move within the same
                // recording raises nothing.
                if (!currentEvents.SequenceEqual(events) || !currentRecordings.SequenceEqual(recordings))
                {
                    if (CurrentEvents.ContainsKey(row.Camera) && CurrentRecordings.ContainsKey(row.Camera))
                    {
                        CurrentRecordings[row.Camera] = recordings;
                        CurrentEvents[row.Camera] = events;
                        Log.Debug("{0} events and {1} recordings at {2} for {3}", events.Count, recordings.Count, pos.LogFormat(), row.Camera);
                        arguments.Add(new TimelineEventArgs(row.Camera, recordings, events, pos, false));
                    }
                }
            }
        }

        // Not in playback, so nothing to notify.
        if (!IsPlaybackMode)
        {
            return;
        }

        Log.Context(() =>
        {
            foreach (var args in arguments)
            {
                // The flag is stamped on each argument just before raising, after the argument
                // list was built.
                args.IsTriggeredFromPositionChange = isPositionChange;
                CurrentRecordingsChanged?.Invoke(this, args);
            }
        });
    }

    private Task BatchedInvalidateVisualAsync()
    {
        // Only queues the invalidation on the UI thread and completes at once, without waiting for
        // the redraw.
        dispatcherService.BeginDispatchOnUIThread(InvalidateVisual, DispatcherPriority.ContextIdle);

        return Task.CompletedTask;
    }

    private void RefreshIcons()
    {
        Icons.Clear();
        // Icons from all modules are merged in registration order, replacing the previous merged
        // list.
        Icons.AddRange(modules.SelectMany(m => m.Icons));
    }

    private void RefreshMenuItems()
    {
        // Locked so concurrent rebuilds from several modules' change events cannot interleave
        // their entries.
        lock (MenuItems)
        {
            MenuItems.Clear();
            MenuItems.AddRange(modules.SelectMany(m => m.MenuItems));
            // The separator is added only when modules supplied items; zoom in and zoom out are
            // always the last two entries.
            if (MenuItems.Any())
            {
                // Separator
                MenuItems.Add(new MenuItemViewModel(null));
            }

            MenuItems.Add(new MenuItemViewModel(Resources.Function_ZoomIn, UserInteractionTelemetryResources.ZoomIn, _ => StepZoomIn(), _ => CanStepZoomIn()));
            MenuItems.Add(new MenuItemViewModel(Resources.Function_ZoomOut, UserInteractionTelemetryResources.ZoomOut, _ => StepZoomOut(), _ => CanStepZoomOut()));
        }
    }

    private void CurrentPageOnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Only changes of IsLoading matter; other page properties are ignored.
        if (e.PropertyName != nameof(TimelinePageViewModel.IsLoading))
        {
            return;
        }

        //Event should not be updated if the page is loading, since it migh trigger the events with an incomplete
        //information set
        UpdateEvents(false);

        UpdateCurrentPageValues();
    }

    private void RenderStatisticPageOnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Only the three rendered counts change the aggregated statistics strings.
        if (e.PropertyName != nameof(TimelinePageViewModel.RenderedIconCount) &&
            e.PropertyName != nameof(TimelinePageViewModel.RenderedDurationEventCount) &&
            e.PropertyName != nameof(TimelinePageViewModel.RenderedRecordingCount))
        {
            return;
        }

        NotifyAggregatedRenderStatisticsChanged();
    }

    private void UpdateRenderStatisticSubscriptions(IEnumerable<TimelinePageViewModel> pages)
    {
        var addedPages = pages.ToHashSet();

        // The difference is copied to a list before items are removed from the set it was computed
        // from.
        foreach (var deletedPage in renderStatisticPages.Except(addedPages).ToList())
        {
            deletedPage.PropertyChanged -= RenderStatisticPageOnPropertyChanged;
            renderStatisticPages.Remove(deletedPage);
        }

        foreach (var newPage in addedPages.Except(renderStatisticPages))
        {
            newPage.PropertyChanged += RenderStatisticPageOnPropertyChanged;
            renderStatisticPages.Add(newPage);
        }
    }

    private string GetAggregatedStatistics(Func<TimelinePageViewModel, int> totalSelector, Func<TimelinePageViewModel, int> renderedSelector)
    {
        var pages = GetRealizedPages();
        return $"{pages.Sum(totalSelector)} total, {pages.Sum(renderedSelector)} rendered";
    }

    private IReadOnlyList<TimelinePageViewModel> GetRealizedPages()
    {
        // With no pages an empty list is returned, so each statistic reads "0 total, 0 rendered".
        return Pages?.GetRealizedPages().SelectMany(page => page.Value).ToList() ?? new List<TimelinePageViewModel>();
    }

    private void NotifyAggregatedRenderStatisticsChanged()
    {
        OnPropertyChanged(nameof(AggregatedIconStatistics));
        OnPropertyChanged(nameof(AggregatedDurationEventStatistics));
        OnPropertyChanged(nameof(AggregatedRecordingStatistics));
    }

    /// <summary>
    /// Raised by the frame timer after a measurement; the four durations are re-read from it by
    /// bindings.
    /// </summary>
    private void FrameTimerOnMeasured(object sender, EventArgs e)
    {
        OnPropertyChanged(nameof(AggregatedRenderDuration));
        OnPropertyChanged(nameof(AggregatedLayoutDuration));
        OnPropertyChanged(nameof(AggregatedDrawDuration));
        OnPropertyChanged(nameof(AggregatedCompositionDuration));
    }

    private void OnPageCleaning(object sender, PageCleaningEventArgs<TimelinePageViewModel> e)
    {
        //Always check if the page is currently visible, since on the event timing the page might already have changed, thus
        //issuing incorrect result that provoke deleting a page that should not be deleted
        if (IsShowingMarkers)
        {
            e.Handled = true;
            Log.Debug("Cleaning pages - Is showing markers, ignore cleaning meanwhile");
            return;
        }

        if (View.Element is not TimelineView view)
        {
            // Without a view, only a set containing the current page is kept.
            e.Handled = e.PageItems.Any(p => p == CurrentPage);
            Log.Debug("Cleaning pages - no view: {0}", e.Handled);
            return;
        }

        // Visible pages are read synchronously on the UI thread at the time of the event.
        var visibleItems = dispatcherService.DispatchOnUIThread(() => view.GetVisiblePages());
        e.Handled = e.PageItems.Any(p => visibleItems.Contains(p));
        Log.Debug("Cleaning pages: {0} - {1}", e.Handled, string.Join(";", e.PageItems.Select(p => p.Start + " - " + p.End)));
        dispatcherService.BeginDispatchOnUIThread(CommandManager.InvalidateRequerySuggested);
        // Not handled and current page is removed, so go back to the last fetched page
        if (e.Handled == false && e.PageItems.Contains(CurrentPage) && Pages != null)
        {
            // The current page was removed, so it is fetched again through the indexer for the
            // current index.
            CurrentPage = Pages[CurrentPageIndex];
        }
    }

    private void SelectedInternalCamerasOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // The flag stays set for the whole update and is cleared even if it fails, so
        // SelectedCameras listeners calling back into SelectCamera or UnselectCamera are ignored.
        try
        {
            isSelectedCamerasChanging = true;
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Rows are mapped to their cameras; null rows are skipped. Actions other than
                    // Add, Remove and Reset leave SelectedCameras as it is.
                    foreach (var camera in e.NewItems.Cast<CameraTimelineRowModel>().Where(r => r != null))
                    {
                        SelectedCameras.Add(camera.Camera);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var camera in e.OldItems.Cast<CameraTimelineRowModel>().Where(r => r != null))
                    {
                        SelectedCameras.Remove(camera.Camera);
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    SelectedCameras.Clear();
                    SelectedCameras.AddRange(SelectedInternalCameras.Cast<CameraTimelineRowModel>().Select(r => r.Camera).ToList());
                    break;
            }
        }
        finally
        {
            isSelectedCamerasChanging = false;
        }
    }

    private void OnTimelineFilterChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // FilteredEvents depend on the timeline filter, so the current events are recomputed and
        // listeners notified without the position-change flag.
        UpdateEvents(false);

        var pages = Pages?.GetRealizedPages()?.SelectMany(p => p.Value) ?? Enumerable.Empty<TimelinePageViewModel>();

        foreach (var page in pages)
        {
            // Each realized page recomputes its first and last visible items under the new filter.
            page.UpdateFirstLastVisibleItemsInPage();
        }
    }

    private void MenuItemsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        RefreshMenuItems();
    }

    private void IconsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        RefreshIcons();
        //Any modification of the icon collection should invalidate all pages to show updated information
        invalidateBatchHelper.AddRequest();
    }

    /// <summary>
    ///     Gets the approximate timeline width. Please note that since we do not have access to the ViewModel the view is
    ///     bound to, this is just an approximate value and may not exactly match the given timeline width.
    /// </summary>
    /// <param name="timelineWidth">The approximate timeline width.</param>
    /// <returns><c>true</c> if the approximate timeline width was found; otherwise, <c>false</c>.</returns>
    private bool TryGetApproximateTimelineWidth(out double timelineWidth)
    {
        // On failure the width is left at double.MinValue and false is returned.
        timelineWidth = double.MinValue;
        var mainWindowWidth = System.Windows.Application.Current?.MainWindow?.ActualWidth;
        if (!mainWindowWidth.HasValue)
        {
            return false;
        }

        timelineWidth = mainWindowWidth.Value;
        // With tree view navigation, the sidebar's default width is taken off the window width.
        if (generalUserSettings.IsTreeViewNavigation)
        {
            timelineWidth -= NavigationViewHelper.SideBarDefaultWidth;
        }

        return true;
    }

    private void ZoomToSizeInternal(TimeSpan exportAreaDuration, double timelineWidth)
    {
        // The camera name column is removed first; if nothing remains, the zoom is left unchanged.
        timelineWidth -= TimelineHelper.CameraNameAreaWidth;
        if (timelineWidth <= 0)
        {
            // Not possible to zoom to a rectangle of this size,
            return;
        }

        // The area is sized to fill half the time area: with 1000 px remaining, 500 px are
        // targeted; a 2-hour area is 2 × HourWidth px at factor 1, so the raw zoom is 250 /
        // HourWidth before CropZoomFactor limits it.
        var expectedRangeWidth = timelineWidth * 0.5d;

        var exportPageWidth = exportAreaDuration.TotalHours * TimelineHelper.HourWidth;

        var zoomValue = expectedRangeWidth / exportPageWidth;

        ZoomFactor = TimelineHelper.CropZoomFactor(zoomValue);
    }
}
