/*
 * Runs a dialog for configuring motion detection areas, and optional filters, on the selected
 * camera. Once a live stream opens, it fetches a video transformation matrix, maps the stored
 * include and exclude polygons into overlay coordinates with the inverse matrix, and hands them to
 * the polygon overlay. Edits to polygons, to the exclude-area count or to filters set IsDirty,
 * which together with a showing video enables Apply and Ok. Applying maps the overlay polygons
 * back through the forward matrix and sends them, with any filter settings, to the configuration
 * service; the service's saved event then clears IsDirty. OnLoaded and OnLoadedAsync attach the
 * stream handler and the motion-event subscription, and OnUnloaded cancels pending work and
 * detaches the handlers attached while loading.
 */
using Client.Configuration.Cameras.MotionDetection.Vmd2.Private;
using WindowsClientApi.Video.MotionDetection;
using WindowsClientApi.Video.MotionDetection.AcapVmd;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication;
using CA.Core.Remoting;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI;
using Telvonex.UI.Controls.PolygonOverlay;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.Telemetering;
using Telvonex.UI.UIDispatcher;
using Client.Common.Cameras.Data;
using Client.Common.UI.Controls.Streaming.CameraStream;
using Client.Common.UI.Controls.Streaming.Live;
using WindowsClientApi.Common;
using WindowsClientApi.Services.RuleHandling.Events;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.Video.MotionDetection;
using WindowsClientApi.Video.MotionDetection.AcapVmd;

namespace Client.Configuration.Cameras.MotionDetection.AcapVmd.Private
{
    /// <summary>
    /// View model for VmdConfigurationDialog
    /// </summary>
    public class VmdConfigurationDialogViewModel : WindowViewModelBase, IVmdConfigurationDialogViewModel
    {
        /// <summary>
        /// Default polygon used for exclude areas that are not yet configured
        /// </summary>
        private static readonly VmdAreaDto DefaultExcludeArea = new(new List<PointDto>
        {
            new(-0.5, 0.5),
            new(0.5, 0.5),

            new(0.5, -0.5),
            new(-0.5, -0.5)
        });

        /// <summary>
        /// Used for the matrix request, the motion subscription and the save; its
        /// VmdConfigurationSaved event is the only place IsDirty is reset to false.
        /// </summary>
        private readonly IVmdConfigurationService vmdConfigurationService;
        private readonly IViewService viewService;
        private readonly GeneralLiveModule generalLiveModule;
        private readonly IDispatcherService dispatcherService;
        /// <summary>
        /// Replaced on each OnLoadedAsync; cancelling it in UnsubscribeToMotionDetectionEvents is
        /// the only step this class takes to end the motion subscription.
        /// </summary>
        private CancellationTokenSource runningSubscriptionCts;
        /// <summary>
        /// Null until the first InitiateAreasAsync gets a matrix; ApplyConfigurationAsync returns
        /// early while it is null, so nothing is sent before polygons have been mapped.
        /// </summary>
        private Matrix videoTransformationMatrix;
        /// <summary>
        /// Created anew by each InitiateAreasAsync and passed to the matrix request; OnUnloaded
        /// cancels it so a pending request can stop when the dialog closes.
        /// </summary>
        private CancellationTokenSource cts;
        /// <summary>
        /// Gates both where StreamOpened is attached (the SelectedCamera setter versus OnLoaded)
        /// and whether InitiateAreasAsync does any work.
        /// </summary>
        private bool isLoaded;
        /// <summary>
        /// Makes only the first StreamOpened after loading start area initialization; OnLoadedAsync
        /// resets it to false.
        /// </summary>
        private bool areAreasInitiated;
        /// <summary>
        /// Three when VMD4 settings exist at load, otherwise one; InitiateExcludeArea pads the
        /// exclude list up to it and CanAddExcludeArea caps the visible count at it.
        /// </summary>
        private int maxAllowedExcludeAreas;

        /// <summary>
        /// ViewModel for VMD filters
        /// </summary>
        public FiltersModel Vmd4SpecificFiltersViewModel { get; private set; } = new();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="vmdConfigurationService">Service for setting and updating VMD parameters</param>
        /// <param name="polygonOverlayControlViewModel">View model for polygon overlay control</param>
        /// <param name="viewService">For showing message boxes</param>
        /// <param name="messageTextControlViewModel">View model for the message area</param>
        /// <param name="generalLiveModule">Module for camera stream</param>
        /// <param name="dispatcherService">Service for dispatching in the UI thread</param>
        public VmdConfigurationDialogViewModel(IVmdConfigurationService vmdConfigurationService,
                                               IPolygonOverlayControlViewModel polygonOverlayControlViewModel,
                                               IViewService viewService,
                                               IMessageTextControlViewModel messageTextControlViewModel,
                                               GeneralLiveModule generalLiveModule,
                                               IDispatcherService dispatcherService)
        {
            vmdConfigurationService.RequiresNotNull(nameof(vmdConfigurationService));
            this.vmdConfigurationService = vmdConfigurationService;
            polygonOverlayControlViewModel.RequiresNotNull(nameof(polygonOverlayControlViewModel));
            viewService.RequiresNotNull(nameof(viewService));
            this.viewService = viewService;
            this.dispatcherService = dispatcherService;
            this.generalLiveModule = generalLiveModule;

            // Set on the shared live module before the SelectedCamera setter starts any stream
            // through it.
            generalLiveModule.LiveVideoFrameConfiguration.AllowAudio = false;
            generalLiveModule.LiveVideoFrameConfiguration.AllowVideoTransformations = false;

            PolygonOverlayControlViewModel = polygonOverlayControlViewModel;
            MessageTextControlViewModel = messageTextControlViewModel;

            // CanExecute reads IsChangesCommittable; because that is computed, the IsDirty and
            // IsVideoShowable setters call InvalidateRequerySuggested so WPF re-evaluates the
            // buttons.
            ApplyConfigurationCommand = new RelayCommandAsync(ApplyConfigurationAsync, () => IsChangesCommittable);
            AddExcludeAreaCommand = new RelayCommand(AddExcludeArea, CanAddExcludeArea);
            RemoveExcludeAreaCommand = new RelayCommand(RemoveExcludeArea, CanRemoveExcludeArea);
            // Not a command of its own: it is the overlay's command exposed for the dialog's
            // binding.
            RemovePointCommand = PolygonOverlayControlViewModel.RemoveSelectedPointCommand;
            ToggleSmallObjectsComparisonCommand = new RelayCommand(ToggleSmallObjectsComparison);
            ToggleSwayingComparisonCommand = new RelayCommand(ToggleSwayingComparison);
            // Ok forces IsDirty to true so the guard in ApplyConfigurationAsync passes even
            // without edits, as long as the video is showing. The dialog closes only after the
            // awaited apply returns, including when that guard returned early.
            OkCommand = new RelayCommandAsync(async () =>
            {
                Log.Info("ControlEvent - Ok clicked.");
                IsDirty = true;
                await ApplyConfigurationAsync();
                CloseCommand.Execute(null);
            });
        }

        /// <summary>
        /// Command to apply the current configuration to the camera
        /// </summary>
        public ICommand ApplyConfigurationCommand { get; private set; }

        /// <summary>
        /// Command to add an additional exclusion area
        /// </summary>
        public ICommand AddExcludeAreaCommand { get; }

        /// <summary>
        /// Command to remove an exclude area from the item source
        /// </summary>
        public ICommand RemoveExcludeAreaCommand { get; }

        /// <summary>
        /// Command to remove a point from a polygon
        /// </summary>
        public ICommand RemovePointCommand { get; }

        /// <summary>
        /// Command to set configuration before closing the dialog
        /// </summary>
        public ICommand OkCommand { get; }

        /// <summary>
        /// Command to toggle small objects comparison view
        /// </summary>
        public ICommand ToggleSmallObjectsComparisonCommand { get; }

        /// <summary>
        /// Command to toggle swaying comparison view
        /// </summary>
        public ICommand ToggleSwayingComparisonCommand { get; }

        /// <summary>
        /// Property notifying that a channel is selected
        /// </summary>
        public CameraModel SelectedCamera
        {
            get => Get<CameraModel>();
            set
            {
                // Make sure the old stream is stopped correctly before setting the new one.
                if (StreamViewModel is not null)
                {
                    // The old stream is navigated away from and its StreamOpened handler removed
                    // first; otherwise switching cameras would attach OnStreamOpened a second
                    // time.
                    StreamViewModel.OnNavigatedFrom(false);
                    generalLiveModule.StreamOpened -= OnStreamOpened;
                }

                if (value is not null)
                {
                    // StartStream runs before Set(value), so while it runs, SelectedCamera still
                    // returns the previous camera.
                    StreamViewModel = LiveStreamUtility.StartStream(value, Guid.Empty, VideoQualityLevel, generalLiveModule, true);
                    // Before the dialog is loaded, attaching is left to OnLoaded, which attaches
                    // it when a stream already exists, so the handler is attached once either way.
                    if (isLoaded)
                    {
                        generalLiveModule.StreamOpened += OnStreamOpened;
                    }
                }
                else
                {
                    StreamViewModel = null;
                }

                Set(value);
            }
        }

        /// <summary>
        /// The quality level of the video stream
        /// </summary>
        public QualityLevel VideoQualityLevel
        {
            get => Get<QualityLevel>();
            set => Set(value);
        }

        /// <summary>
        /// Property notifying if polygons are currently being fetched
        /// </summary>
        public bool IsFetchingPolygon
        {
            get => Get<bool>();
            set
            {
                Set(value);
                // ReadyToEdit is computed from this flag, so every property is re-notified rather
                // than just this one.
                NotifyAllPropertiesChanged();
            }
        }

        /// <summary>
        /// Property notifying the current polygons
        /// </summary>
        public VmdAreaConfigurationDto VmdAreaConfiguration
        {
            get => Get<VmdAreaConfigurationDto>();
            set => Set(value);
        }

        /// <summary>
        /// Property notifying the current VMD4 specific settings
        /// </summary>
        /// <remarks>Null for VMD 3</remarks>
        public Vmd4SpecificConfigurationDto Vmd4SpecificConfiguration
        {
            get => Get<Vmd4SpecificConfigurationDto>();
            set => Set(value);
        }

        /// <summary>
        /// Property notifying a ICameraStreamViewModel
        /// </summary>
        public ICameraStreamViewModel StreamViewModel
        {
            get => Get<ICameraStreamViewModel>();
            set => Set(value);
        }
        
        /// <summary>
        /// Property containing the text for the "Remove Area" button
        /// </summary>
        public static string RemoveExcludeAreaButtonText => Client.Properties.Resources.AcapVmd_ConfigDialog_RemoveExcludeArea;

        /// <summary>
        /// Property containing the text for the "Add Area" button
        /// </summary>
        public static string AddExcludeAreaButtonText => Client.Properties.Resources.AcapVmd_ConfigDialog_AddExcludeArea;

        /// <summary>
        /// The view model for MessageTextControl
        /// </summary>
        public IMessageTextControlViewModel MessageTextControlViewModel { get; }

        /// <summary>
        /// Property notifying if ok and apply buttons shall be clickable
        /// </summary>
        public bool IsChangesCommittable => IsDirty && IsVideoShowable;

        /// <summary>
        /// Property notifying if there has been changes that needs to be saved
        /// </summary>
        public bool IsDirty
        {
            get => Get<bool>();
            set
            {
                Set(value);
                // IsChangesCommittable has no setter of its own, so its change is raised here
                // explicitly.
                OnPropertiesChanged(() => IsChangesCommittable);

                CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// Property notifying that there is a video to show
        /// </summary>
        public bool IsVideoShowable
        {
            get => Get<bool>();
            set
            {
                Set(value);
                // IsChangesCommittable, ReadyToEdit, PolygonOverlayControlVisibility and the add
                // and remove checks all read this flag, hence the full notification and the
                // command re-query.
                NotifyAllPropertiesChanged();
                CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// Property notifying if video exists and polygons are not fetched.
        /// </summary>
        public bool ReadyToEdit => !IsFetchingPolygon && IsVideoShowable;

        /// <summary>
        /// Property notifying the visibility of the polygon overlay control
        /// </summary>
        public Visibility PolygonOverlayControlVisibility
        {
            get
            {
                if (!IsVideoShowable)
                {
                    // Hidden rather than Collapsed, so in WPF the overlay keeps its layout space
                    // while no video is shown.
                    return Visibility.Hidden;
                }

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// View model for polygon overlay control
        /// </summary>
        public IPolygonOverlayControlViewModel PolygonOverlayControlViewModel { get; }

        /// <summary>
        /// Property notifying whether to show the filters or not  
        /// </summary>
        public Visibility FiltersVisibility { get; private set; }

        /// <inheritdoc/>
        public override void OnLoaded()
        {
            base.OnLoaded();
            isLoaded = true;
            if (StreamViewModel != null)
            {
                // Covers a camera that was selected before the dialog loaded, whose stream was
                // started without attaching this handler.
                generalLiveModule.StreamOpened += OnStreamOpened;
            }
        }

        /// <inheritdoc/>
        public override async Task OnLoadedAsync()
        {
            int maxAllowedExcludeAreasWhenFilters = 3;
            int maxAllowedExcludeAreasWhenNoFilters = 1;
            // Reset so that the next StreamOpened after this load initializes the areas again.
            areAreasInitiated = false;
            // A null Vmd4SpecificConfiguration is treated as having no filters: the filter panel
            // is collapsed and only one exclude area is allowed.
            if (Vmd4SpecificConfiguration != null)
            {
                maxAllowedExcludeAreas = maxAllowedExcludeAreasWhenFilters;
                InitiateVmd4SpecificFiltersViewModel();
                // Attached after the filters model has been rebuilt, so copying in the loaded
                // values does not mark the dialog dirty, while later edits do.
                Vmd4SpecificFiltersViewModel.PropertyChanged += FiltersOnPropertyChanged;
                FiltersVisibility = Visibility.Visible;
            }
            else
            {
                maxAllowedExcludeAreas = maxAllowedExcludeAreasWhenNoFilters;
                FiltersVisibility = Visibility.Collapsed;
            }

            NotifyAllPropertiesChanged();
            // Reads SelectedCamera's ServerId and Id, so a camera must be selected before the
            // dialog loads.
            await SubscribeToMotionDetectionEventsAsync();
            await base.OnLoadedAsync();
        }

        /// <inheritdoc/>
        public override void OnUnloaded()
        {
            isLoaded = false;
            // Cancels a transformation-matrix request that may still be pending from
            // InitiateAreasAsync.
            cts?.Cancel();
            UnsubscribeToMotionDetectionEvents();
            PolygonOverlayControlViewModel.PolygonChanged -= OnPolygonChanged;
            vmdConfigurationService.VmdConfigurationSaved -= OnVmdConfigurationSaved;
            PolygonOverlayControlViewModel.ReachedMinPointLimit -= ShowReachedMinPointLimitMessage;
            PolygonOverlayControlViewModel.ReachedMaxPointLimit -= ShowReachedMaxPointLimitMessage;
            // Detaches from the current filters model, which is the instance
            // InitiateVmd4SpecificFiltersViewModel created and OnLoadedAsync attached to.
            Vmd4SpecificFiltersViewModel.PropertyChanged -= FiltersOnPropertyChanged;

            if (StreamViewModel is not null)
            {
                StreamViewModel.OnNavigatedFrom(false);
                generalLiveModule.StreamOpened -= OnStreamOpened;
            }

            base.OnUnloaded();
        }

        private void FiltersOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any PropertyChanged the filters model raises counts as an edit, whatever property it
            // names.
            ChangeOccurred();
        }

        private void ChangeOccurred()
        {
            IsDirty = true;
            // Shown on each edit; OnVmdConfigurationSaved hides it again once the service reports
            // a save.
            MessageTextControlViewModel.ShowMessage(Client.Properties.Resources.AcapVmd_ConfigDialog_MotionDisabled, false);
        }

        private async Task InitiateAreasAsync()
        {
            // Returns without work if the dialog was unloaded before this started;
            // IsFetchingPolygon then stays true.
            if (!isLoaded)
            {
                return;
            }

            // If the camera stops working or the user switch between two cameras
            // we must be able to cancel ongoing I/O operations
            cts = new CancellationTokenSource();

            // The forward matrix maps overlay coordinates to stored coordinates and its inverse
            // maps the other way; if the fetch fails, the identity matrix leaves points unchanged.
            videoTransformationMatrix = await GetTransformationMatrixAsync();
            Matrix invertedTransform = videoTransformationMatrix.Invert();

            // The count is taken before InitiateExcludeArea pads the list. Example with VMD4: one
            // stored area gives a count of 1, and the list is padded to 3, so the overlay receives
            // 3 polygons of which 1 is visible.
            int numberOfVisibleExcludeAreas = VmdAreaConfiguration.ExcludeAreas.Count;

            InitiateExcludeArea();
            IReadOnlyList<Point> includeArea = ConvertFromDto(VmdAreaConfiguration.IncludeArea);
            var excludeAreas = ConvertFromDto(VmdAreaConfiguration.ExcludeAreas);

            // Each stored exclude polygon, defaults included, is mapped into overlay coordinates
            // with the inverse matrix.
            IList<IEnumerable<Point>> excludeAreaPoints = excludeAreas.Select(excludeArea => invertedTransform.TransformPoints(excludeArea)).ToList();
            // Attached here rather than in OnLoaded, so polygon edits and save notifications are
            // handled only once areas exist; areAreasInitiated keeps this to one attachment per
            // load.
            PolygonOverlayControlViewModel.PolygonChanged += OnPolygonChanged;
            vmdConfigurationService.VmdConfigurationSaved += OnVmdConfigurationSaved;
            PolygonOverlayControlViewModel.ReachedMinPointLimit += ShowReachedMinPointLimitMessage;
            PolygonOverlayControlViewModel.ReachedMaxPointLimit += ShowReachedMaxPointLimitMessage;

            // The overlay update is marshalled through the dispatcher service onto the UI thread.
            await dispatcherService.DispatchOnUIThreadAsync(() =>
            {
                PolygonOverlayControlViewModel.InitializePolygons(invertedTransform.TransformPoints(includeArea), excludeAreaPoints);
                // Set after InitializePolygons; GetExcludeAreas later saves only this many leading
                // polygons.
                PolygonOverlayControlViewModel.NumberOfExcludedAreas = numberOfVisibleExcludeAreas;
            });

            // Clearing this lets ReadyToEdit become true once the video is showing.
            IsFetchingPolygon = false;
        }

        /// <summary>
        /// Keeps both the order of areas and the order of points within each area.
        /// </summary>
        private static IReadOnlyList<IReadOnlyList<Point>> ConvertFromDto(IList<VmdAreaDto> excludeAreas) => excludeAreas.Select(vmdAreaDto => vmdAreaDto.Points.Select(pointDto => new Point(pointDto.X, pointDto.Y)).ToList()).ToList();

        private void InitiateVmd4SpecificFiltersViewModel()
        {
            Vmd4SpecificFiltersViewModel = new FiltersModel
            {
                ShortLivedObjectsFilterEnabled = Vmd4SpecificConfiguration.ShortLivedObjectsFilterEnabled,
                ShortLivedObjectsTime = Vmd4SpecificConfiguration.ShortLivedObjectsTime,
                SmallObjectsFilterEnabled = Vmd4SpecificConfiguration.SmallObjectsFilterEnabled,
                SmallObjectsWidth = Vmd4SpecificConfiguration.SmallObjectsWidth,
                SmallObjectsHeight = Vmd4SpecificConfiguration.SmallObjectsHeight,
                SwayingObjectsFilterEnabled = Vmd4SpecificConfiguration.SwayingObjectsFilterEnabled,
                SwayingObjectsDistance = Vmd4SpecificConfiguration.SwayingObjectsDistance
            };
        }

        private async Task<Matrix> GetTransformationMatrixAsync()
        {
            var transformationMatrix = Matrix.CreateIdentityMatrix();

            try
            {
                // Only a CommunicationException falls back to the identity matrix; any other
                // exception, including one raised for cancellation, leaves this method.
                VideoTransformationMatrixResultDto transformationMatrixResult = await vmdConfigurationService.GetVideoTransformationMatrixAsync(SelectedCamera.Id.Value, VideoQualityLevel, SelectedCamera.ServerId, cts.Token);
                // A null result or a null Matrix inside it also falls back to identity.
                if (transformationMatrixResult?.Matrix is not null)
                {
                    transformationMatrix = Matrix.CreateVideoTransformationMatrix(transformationMatrixResult.Matrix);
                }
                else
                {
                    Log.Warn("Failed to get transformation matrix, default to identity matrix.");
                }
            }
            catch (CommunicationException exception)
            {
                Log.Warn("Failed to get transformation matrix, default to identity matrix. {0}", exception);
            }

            return transformationMatrix;
        }

        private void InitiateExcludeArea()
        {
            // Pads with the shared DefaultExcludeArea instance until the maximum is reached.
            // Example: VMD3 with none stored adds one default area; if the list already holds the
            // maximum or more, nothing is added.
            for (int i = VmdAreaConfiguration.ExcludeAreas.Count; i < maxAllowedExcludeAreas; i++)
            {
                VmdAreaConfiguration.ExcludeAreas.Add(DefaultExcludeArea);
            }

            CommandManager.InvalidateRequerySuggested();
            NotifyAllPropertiesChanged();
        }

        private async Task SubscribeToMotionDetectionEventsAsync()
        {
            runningSubscriptionCts = new CancellationTokenSource();

            // Subscribe to motion detection event
            var remoteResult = new RemotePartialResult<DeviceEventActivityDto>(ActivityEventReceived);
            try
            {
                // A failed subscription is reported in the message area and does not stop loading.
                await vmdConfigurationService.SubscribeToMotionDetectionAsync(new IdDto(SelectedCamera.ServerId, SelectedCamera.Id.Value), remoteResult, runningSubscriptionCts.Token);
            }
            catch (CommunicationException ex)
            {
                Log.Error("Event subscription failed {0}", ex);
                MessageTextControlViewModel.ShowMessage(Client.Properties.Resources.AcapVmd_ConfigDialog_MetadataSubscriptionFailed, true);
            }
        }

        private void ActivityEventReceived(DeviceEventActivityDto eventActivityDto)
        {
            // Motion is shown only for an active state while nothing is unsaved; every other
            // state, and any event while dirty, turns the indication off.
            if (eventActivityDto == DeviceEventActivityDto.StateActive && !IsDirty)
            {
                PolygonOverlayControlViewModel.SetMotionState(true);
                return;
            }

            PolygonOverlayControlViewModel.SetMotionState(false);
        }

        private void UnsubscribeToMotionDetectionEvents()
        {
            // Cancelling the token passed to SubscribeToMotionDetectionAsync is the only
            // unsubscribe step.
            runningSubscriptionCts?.Cancel();
        }

        private async Task ApplyConfigurationAsync()
        {
            Log.Info("ControlEvent - Apply clicked.");

            // The matrix is null until areas have been initialized, and IsChangesCommittable needs
            // both a dirty state and a showing video.
            if (!IsChangesCommittable || videoTransformationMatrix is null)
            {
                return;
            }

            // The forward matrix undoes the inverse mapping from InitiateAreasAsync, so the saved
            // points are back in stored coordinates.
            IEnumerable<Point> includeArea = videoTransformationMatrix.TransformPoints(PolygonOverlayControlViewModel.IncludePolygon);
            IList<IEnumerable<Point>> excludeAreas = GetExcludeAreas();

            // Replaces the padded configuration, so default slots beyond the visible count are
            // dropped and the exclude list now holds only NumberOfExcludedAreas areas.
            VmdAreaConfiguration = CreateAreaConfigurationDto(includeArea, excludeAreas);

            // Filters are sent only if VMD4 settings were present; Vmd4SpecificConfiguration
            // itself is not updated from the edited model.
            Vmd4SpecificConfigurationDto vmd4SpecificConfiguration = Vmd4SpecificConfiguration is not null
                                                                         ? ToVmd4SpecificConfigurationDto(Vmd4SpecificFiltersViewModel)
                                                                         : null;

            VmdConfigurationDto vmdConfiguration = CreateVmdConfigurationDto(VmdAreaConfiguration, vmd4SpecificConfiguration);

            // IsDirty is not cleared here; that waits for the service's VmdConfigurationSaved
            // event.
            await vmdConfigurationService.SetVmdConfigurationAsync(
                this,
                new IdDto(SelectedCamera.ServerId, SelectedCamera.Id.Value),
                vmdConfiguration);
        }

        private IList<IEnumerable<Point>> GetExcludeAreas()
        {
            IList<IEnumerable<Point>> excludeAreas = new List<IEnumerable<Point>>();

            // Takes the first NumberOfExcludedAreas overlay polygons in order. Example: 3 polygons
            // with a count of 2 saves the first two, so removing an area drops the last one.
            for (int i = 0; i < PolygonOverlayControlViewModel.NumberOfExcludedAreas; i++)
            {
                excludeAreas.Add(videoTransformationMatrix.TransformPoints(PolygonOverlayControlViewModel.ExcludePolygons.ToList()[i]));
            }

            return excludeAreas;
        }

        private static Vmd4SpecificConfigurationDto ToVmd4SpecificConfigurationDto(FiltersModel filters)
        {
            // Positional arguments: time, then height before width, then distance, then the three
            // enabled flags.
            return new Vmd4SpecificConfigurationDto(
                filters.ShortLivedObjectsTime,
                filters.SmallObjectsHeight,
                filters.SmallObjectsWidth,
                filters.SwayingObjectsDistance,
                filters.ShortLivedObjectsFilterEnabled,
                filters.SmallObjectsFilterEnabled,
                filters.SwayingObjectsFilterEnabled);
        }

        private void ShowReachedMinPointLimitMessage(object sender, EventArgs e)
        {
            Log.Info($"ConrolEvent - {nameof(ShowReachedMinPointLimitMessage)}");
            // Only informs the user; no state in this class changes.
            viewService.ShowMessageBoxWithTelemetry(
                this,
                Client.Properties.Resources.AcapVmd_ConfigDialog_ReachedMinPointLimit,
                Client.Properties.Resources.MotionDetectionConfigurationDialog_Title,
                MessageBoxButton.OK,
                MessageBoxImage.Information,
                Common.Telemetering.UserInteractionTelemetryResources.MotionDetectionLeastPointsReached);
        }

        private void ShowReachedMaxPointLimitMessage(object sender, EventArgs e)
        {
            Log.Info($"ControlEvent - {nameof(ShowReachedMaxPointLimitMessage)}");
            viewService.ShowMessageBoxWithTelemetry(
                this,
                Client.Properties.Resources.AcapVmd_ConfigDialog_ReachedMaxPointLimit,
                Client.Properties.Resources.MotionDetectionConfigurationDialog_Title,
                MessageBoxButton.OK,
                MessageBoxImage.Information,
                Common.Telemetering.UserInteractionTelemetryResources.MotionDetectionMaxPointsReached);
        }

        private void ToggleSmallObjectsComparison()
        {
            // If the filters model raises PropertyChanged for this property,
            // FiltersOnPropertyChanged treats the toggle as an edit.
            Vmd4SpecificFiltersViewModel.IsSmallObjectsFilterComparisonVisible = !Vmd4SpecificFiltersViewModel.IsSmallObjectsFilterComparisonVisible;
        }

        private void ToggleSwayingComparison()
        {
            Vmd4SpecificFiltersViewModel.IsSwayingFilterComparisonVisible = !Vmd4SpecificFiltersViewModel.IsSwayingFilterComparisonVisible;
        }

        private void OnPolygonChanged(object sender, EventArgs e)
        {
            ChangeOccurred();
            // The motion indication is cleared at once, and ActivityEventReceived keeps it off
            // while IsDirty stays true.
            PolygonOverlayControlViewModel.SetMotionState(false);
        }

        private void OnVmdConfigurationSaved(object sender, EventArgs e)
        {
            Log.Info($"ControlEvent - {nameof(OnVmdConfigurationSaved)}");
            // The sender is not checked, so any save the service reports while this handler is
            // attached clears the dirty state.
            IsDirty = false;
            MessageTextControlViewModel.HideMessage(false);
        }

        /// <summary>
        /// Convert Dto to IList of points
        /// </summary>
        private static IReadOnlyList<Point> ConvertFromDto(VmdAreaDto areaDto)
        {
            return areaDto.Points.Select(pointDto => new Point(pointDto.X, pointDto.Y)).ToList();
        }

        /// <summary>
        /// Convert list of points to an area Dto
        /// </summary>
        private static VmdAreaDto ConvertToDto(IEnumerable<Point> pointList)
        {
            // A null point list yields a VmdAreaDto whose points are null, because the
            // null-conditional operator skips the conversion.
            return new VmdAreaDto(pointList?.Select(point => new PointDto(point.X, point.Y)).ToList());
        }

        /// <summary>
        /// Create new VMD configuration from the supplied arguments
        /// </summary>
        private static VmdConfigurationDto CreateVmdConfigurationDto(VmdAreaConfigurationDto areaConfigurationDto, Vmd4SpecificConfigurationDto vmd4Specifics)
        {
            return new VmdConfigurationDto(areaConfigurationDto, vmd4Specifics);
        }

        private static VmdAreaConfigurationDto CreateAreaConfigurationDto(IEnumerable<Point> includeArea, IList<IEnumerable<Point>> excludeAreas)
        {
            VmdAreaDto includeAreaDto = ConvertToDto(includeArea);
            IList<VmdAreaDto> excludeAreaDtos = excludeAreas.Select(ConvertToDto).ToList();

            return new VmdAreaConfigurationDto(includeAreaDto, excludeAreaDtos);
        }

        private void AddExcludeArea()
        {
            // Only the visible count changes; InitiateAreasAsync already gave the overlay polygons
            // for every slot up to the maximum.
            PolygonOverlayControlViewModel.NumberOfExcludedAreas += 1;

            Log.Info("ControlEvent - Add exclude area clicked. Number of visible areas {0}", PolygonOverlayControlViewModel.NumberOfExcludedAreas);
            ChangeOccurred();
            NotifyAllPropertiesChanged();
        }

        private void RemoveExcludeArea()
        {
            PolygonOverlayControlViewModel.NumberOfExcludedAreas -= 1;

            Log.Info("ControlEvent - Remove exclude area clicked. Number of visible areas {0}", PolygonOverlayControlViewModel.NumberOfExcludedAreas);
            ChangeOccurred();
            NotifyAllPropertiesChanged();
        }

        private bool CanAddExcludeArea()
        {
            // Example: VMD3 allows one area, so Add is disabled once one area is visible; it is
            // also disabled while no video is showing.
            return IsVideoShowable && PolygonOverlayControlViewModel.NumberOfExcludedAreas < maxAllowedExcludeAreas;
        }

        private bool CanRemoveExcludeArea()
        {
            // Disabled at zero, so the count never goes negative through this command.
            return IsVideoShowable && PolygonOverlayControlViewModel.NumberOfExcludedAreas > 0;
        }

        private void OnStreamOpened(object sender, EventArgs e)
        {
            // Area initialization is not awaited; its task is handed to CrashOnFaulted.
            if (!areAreasInitiated)
            {
                areAreasInitiated = true;
                // Set before initialization starts, so ReadyToEdit stays false until
                // InitiateAreasAsync clears it.
                IsFetchingPolygon = true;
                InitiateAreasAsync().CrashOnFaulted();
            }
            // Runs on every StreamOpened, even while initialization is still pending; the
            // null-matrix guard in ApplyConfigurationAsync covers that window.
            IsVideoShowable = StreamViewModel.IsVideoShowing;
        }
    }
}
