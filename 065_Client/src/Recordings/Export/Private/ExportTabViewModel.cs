/*
 * Collects recording and snapshot export requests in one tab, previews the selected ones and sends
 * them either as an export job or as an incident report. Requests holds every item and
 * SelectedRequests drives the preview. Selection changes and relevant item changes call the batch
 * helper, whose function dispatches UpdatePreviewStream to the UI thread; that method rebuilds the
 * timeline's static content and creates a new camera stream view model. Changes to Requests call
 * RefreshProperties, which recomputes names, categories, permitted modes, permissions and the MP4
 * audio warning. Handlers are attached in OnTabAdded and OnLoaded and detached in the matching
 * OnTabRemoved and OnUnloaded, and the whole list can be saved to or loaded from a JSON draft
 * file.
 */
using CA.Core.IO;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using WindowsClientApi.Services.IncidentReport;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.MediaEngine.Streaming.Data;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Mvvm.Validation;
using Telvonex.UI.Telemetry;
using Telvonex.UI.UIDispatcher;
using CA.Core.Collections;
using CA.Core.Extensions.System;
using CA.Core.FeatureToggling;
using CA.Core.FileSystem;
using Client.Application.Jobs;
using Client.Common;
using Client.Common.Cache;
using Client.Common.Cache.Cameras;
using Client.Common.Cache.Permission;
using Client.Common.Cache.Settings;
using Client.Common.Cameras.Data;
using Client.Common.Telemetering;
using Client.Common.UI;
using Client.Common.UI.Controls.Streaming.CameraStream;
using Client.Common.UI.Controls.Streaming.Playback.Inline;
using Client.Common.UI.Controls.TimeLine;
using Client.Common.UI.Dialogs.Credentials;
using Client.Common.UI.UIHelpers;
using Client.Common.UI.ValidationRules;
using Client.Configuration.Server.UserPermission;
using Client.Properties;
using Client.Recordings.Data;
using Client.Recordings.VideoRedaction;
using Client.Tabs;
using Client.Tabs.Settings;
using Client.Themes;
using Client.Themes.Svg;
using Client.Views.Data;
using Client.Views.Tab.Playback.Settings;
using MediaContainerFormat = AcsCore.Export.MediaContainerFormat;
using CoreResources = CA.Core.Properties.ResourceStringExtensions;
using PasswordConfirmationValidator = Client.Management.DevicePassword.Internal.Validators.PasswordConfirmationValidator;
using ISmoothVideoViewModel = Client.Common.UI.Controls.Streaming.ISmoothVideoViewModel;

// ReSharper disable once CheckNamespace
namespace Client.Recordings.Export.Private
{

    /// <summary>
    /// Represents an export tab
    /// </summary>
    [SingleInstance]
    internal class ExportTabViewModel : TabViewModelBase, IExportTabViewModel
    {
        /// <summary>
        /// Extension of saved draft files. SaveExport appends it when the chosen name lacks it, and
        /// the load dialog uses it as its default.
        /// </summary>
        private const string DefaultFileExtension = ".exp";
        /// <summary>
        /// Padding added on both sides of the selected recordings' span when setting the timeline
        /// limits. Recordings covering 10:00:00 to 10:05:00 give limits of 09:59:55 to 10:05:05,
        /// and dragged markers are later clamped to those limits.
        /// </summary>
        private static readonly TimeSpan LimitMargin = TimeSpan.FromSeconds(5);

        private readonly IDispatcherService dispatcherService;
        private readonly ICameraCacheService cameraCacheService;
        private readonly ITabService tabService;
        private readonly IIncidentReportFacade incidentReportFacade;
        private readonly IExportFacade exportFacade;
        private readonly IViewService viewService;
        private readonly IProgressService progressService;
        private readonly ICacheService cacheService;
        private readonly IUserPermissionsCacheService userPermissionsCacheService;
        private readonly InlinePlaybackModule playbackModule;
        private readonly IServerSettingsCacheService serverSettingsCacheService;
        private readonly IServerInformationService serverInformationService;
        private readonly RedactionControllerService redactionControllerService;
        private readonly Func<CameraViewFrame, Guid, ICameraStreamViewModel> streamProvider;
        private readonly Func<ExportRequestModel, IVideoRedactionTabViewModel> tabProvider;
        private readonly Func<ExportRequestParameters, ExportRequestModel> requestProvider;
        /// <summary>
        /// Every preview refresh goes through this helper. The constructor sets its BatchFunc to
        /// BatchedUpdatePreviewStreamAsync, so handlers call AddRequest instead of rebuilding the
        /// preview directly.
        /// </summary>
        private readonly BatchHelper updatePreviewStreamBatchHelper = new BatchHelper();
        private readonly IClientJobScheduler jobScheduler;
        private readonly Func<ServerId[], ExportRecordingTask> taskProvider;
        private readonly Func<CameraModel, DateTime, int?, KeyFrame> keyFrameProvider;
        private readonly IThemeImageCache themeImageCache;
        /// <summary>
        /// Written only by RefreshExportMode. Read by the ExportCommand and SwitchModeCommand
        /// can-execute checks.
        /// </summary>
        private bool isExportModeEnabled;
        private bool isIncidentModeEnabled;
        /// <summary>
        /// Target of the last successful save dialog. SaveExport reuses it without showing a dialog
        /// when the command parameter is false.
        /// </summary>
        private string? lastSaveFilePath;

        /// <summary>
        /// Every request in the tab, selected or not. Its CollectionChanged handler is attached in
        /// OnTabAdded and removed in OnTabRemoved.
        /// </summary>
        public IConcurrentObservableCollection<ExportRequestModel> Requests { get; } =
            new ConcurrentObservableCollection<ExportRequestModel>();

        /// <summary>
        /// Typed as object for list binding, but the code casts every item to ExportRequestModel,
        /// so only request models may be added.
        /// </summary>
        public ObservableCollection<object> SelectedRequests { get; } = new ObservableCollection<object>();
        /// <summary>
        /// Rebuilt by RefreshIncidentReportSettings from the incident settings of the servers
        /// involved.
        /// </summary>
        public IConcurrentObservableCollection<string> Categories { get; } =
            new ConcurrentObservableCollection<string>();

        /// <summary>
        /// Stores the services and factories and builds the commands, quality names and validators.
        /// The factory delegates create stream view models, redaction tabs, request models, export
        /// tasks and key frames on demand, which is why they are stored instead of the objects
        /// themselves.
        /// </summary>
        public ExportTabViewModel(
            IDispatcherService dispatcherService,
            ICameraCacheService cameraCacheService,
            ITabService tabService,
            IIncidentReportFacade incidentReportFacade, 
            IExportFacade exportFacade,
            IViewService viewService,
            IProgressService progressService,
            ICacheService cacheService,
            IUserPermissionsCacheService userPermissionsCacheService,
            IRecordingUserSettings recordingUserSettings,
            InlinePlaybackModule playbackModule,
            IServerSettingsCacheService serverSettingsCacheService,
            IServerInformationService serverInformationService,
            RedactionControllerService redactionControllerService,
            Func<CameraViewFrame, Guid, ICameraStreamViewModel> streamProvider,
            Func<ExportRequestModel, IVideoRedactionTabViewModel> tabProvider,
            Func<ExportRequestParameters, ExportRequestModel> requestProvider,
            IClientJobScheduler jobScheduler,
            Func<ServerId[], ExportRecordingTask> taskProvider, 
            Func<CameraModel, DateTime, int?, KeyFrame> keyFrameProvider,
            IThemeImageCache themeImageCache)
        {
            this.dispatcherService = dispatcherService;
            this.cameraCacheService = cameraCacheService;
            this.tabService = tabService;
            this.incidentReportFacade = incidentReportFacade;
            this.exportFacade = exportFacade;
            this.viewService = viewService;
            this.progressService = progressService;
            this.cacheService = cacheService;
            this.userPermissionsCacheService = userPermissionsCacheService;
            this.playbackModule = playbackModule;
            this.serverSettingsCacheService = serverSettingsCacheService;
            this.serverInformationService = serverInformationService;
            this.redactionControllerService = redactionControllerService;
            this.streamProvider = streamProvider;
            this.tabProvider = tabProvider;
            this.requestProvider = requestProvider;
            this.jobScheduler = jobScheduler;
            this.taskProvider = taskProvider;
            this.keyFrameProvider = keyFrameProvider;
            this.themeImageCache = themeImageCache;

            RecordingUserSettings = recordingUserSettings;

            RemoveRecordingsCommand = new RelayCommand(RemoveRecordings, CanRemoveRequests);
            // Export is allowed only when at least one mode is permitted and validation passes.
            // ExportAsync validates again, because the command can be run after the check went
            // stale.
            ExportCommand = new RelayCommandAsync(ExportAsync, () => (isExportModeEnabled || isIncidentModeEnabled) && Validate());
            CloseCommand = new RelayCommandAsync(() => tabService.RemoveTabAsync(this));
            // Switching is offered only when both modes are permitted. Otherwise RefreshExportMode
            // forces the single permitted mode.
            SwitchModeCommand = new RelayCommand(() => IsIncidentReportMode = !IsIncidentReportMode, () => isIncidentModeEnabled && isExportModeEnabled);
            OpenVideoRedactionTabCommand = new RelayCommand(OpenRedactionTab, CanOpenRedactionTab);
            RemoveVideoRedactionCommand = new RelayCommand(RemoveVideoRedaction, CanRemoveVideoRedaction);
            EditNotesCommand = new RelayCommand(EditNotes, CanEditNotes);
            // Saving needs at least one request. The command parameter is passed on to SaveExport,
            // where false means saving to the last file without a dialog.
            SaveCommand = new RelayCommand(SaveExport, o => Requests.Any());
            LoadCommand = new RelayCommand(LoadExport);

            // Maps the two quality choices to their display strings for the quality selector.
            PreferredQualitySetting = new Dictionary<PreferredQuality, string>
            {
                {
                    PreferredQuality.Highest, Resources.ExportViewModel_PreferredQuality_Highest
                },
                {
                    PreferredQuality.Lowest, Resources.ExportViewModel_PreferredQuality_Lowest
                }
            };

            Name = Resources.Export;
            IconTemplateKey = IconKeys.ExportRecordingsIconTemplate;
            Password = string.Empty;
            ConfirmedPassword = string.Empty;
            // The preview timeline is filled explicitly by UpdatePreviewStream from the selected
            // requests, so its automatic updating is turned off here. Playback is also set to
            // start paused.
            playbackModule.TimelineViewModel.IsAutomaticUpdateEnabled = false;
            playbackModule.IsStreamStartingPaused = true;
            // Connects the batch helper to the UI-thread preview rebuild.
            updatePreviewStreamBatchHelper.BatchFunc = BatchedUpdatePreviewStreamAsync;

            // Each registration names a property, a condition under which its rules apply, and the
            // rules themselves. The folder name is checked only in export mode, while the
            // passwords are checked only when zip export is on and the tab is in export mode.
            RegisterValidators(
                () => ExportFolderName,
                () => !IsIncidentReportMode,
                new PathPartValidationRule(Resources.ValidationRuleMessage_TheSyntaxOfTheEnteredReferenceIDIsInvalid));
            RegisterValidators(
                () => Password,
                () => recordingUserSettings.ExportToZip && !IsIncidentReportMode,
                new OnlyAsciiPasswordValidator());
            // The confirmation rule reads Password through a delegate, so it always compares
            // against the current value.
            RegisterValidators(
                () => ConfirmedPassword,
                () => recordingUserSettings.ExportToZip && !IsIncidentReportMode,
                new PasswordConfirmationValidator(() => Password));
            // The reference ID is checked only in incident mode. It must be non-empty and also be
            // usable as a path part.
            RegisterValidators(
                () => ReferenceId,
                () => IsIncidentReportMode,
                new NotEmptyOrNullStringValidationRule(Resources
                    .ValidationRuleMessage_TheSyntaxOfTheEnteredReferenceIDIsInvalid),
                new PathPartValidationRule(Resources
                    .ValidationRuleMessage_TheSyntaxOfTheEnteredReferenceIDIsInvalid));

            // Seeds a fresh GUID so the reference ID rule passes by default. OnTabRemoved assigns
            // a new one as well.
            ReferenceId = Guid.NewGuid().ToString();

        }

        /// <summary>
        /// Help topic follows the current mode.
        /// </summary>
        public override string HelpTopic =>
            !IsIncidentReportMode ? "export-recordings" : "export-incident-reports ";
        public override TabIdentifier Identifier => TabIdentifier.Ignore;

        public override string TelemetryName => UserInteractionTelemetryResources.Export;

        public override string? AutomationId => "export";


        /// <summary>
        /// Gets / sets the preferred quality
        /// </summary>
        public Dictionary<PreferredQuality, string> PreferredQualitySetting
        {
            get => (Dictionary<PreferredQuality, string>)Get();
            set => Set(value);
        }

        public ICommand RemoveRecordingsCommand { get; }
        public ICommand ExportCommand { get; }
        public ICommand CloseCommand { get; }
        public ICommand SwitchModeCommand { get; }
        public ICommand OpenVideoRedactionTabCommand { get; }
        public ICommand RemoveVideoRedactionCommand { get; }
        public ICommand EditNotesCommand { get; }
        public ICommand SaveCommand { get; }
        public ICommand LoadCommand { get; }

        public IRecordingUserSettings RecordingUserSettings { get; }

        public ICameraStreamViewModel? StreamViewModel
        {
            get => (ICameraStreamViewModel?)Get();
            // IsShowingHelpText depends on this value, so its change is raised as well.
            set
            {
                Set(value);
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsShowingHelpText)));
            }
        }

        public bool IsVideoRedacted
        {
            // True only when every selected item is a non-snapshot recording and each of them is
            // redacted. One redacted and one plain recording give false, and so does any selected
            // snapshot. An empty selection makes All true and Any false, so the result is true.
            get
            {
                if (SelectedRequests.All(r => r is ExportRequestModel { IsSnapshot: false }))
                {
                    return !SelectedRequests.Any(r => r is ExportRequestModel exportRequest &&
                                                      !exportRequest.VideoRedactionConfiguration.IsVideoRedacted);
                }

                return false;
            }
        }

        /// <summary>
        /// True when at least one request in the whole list, not just the selection, is redacted.
        /// </summary>
        public bool IsAnyVideoRedacted => Requests.Any(r => r is { VideoRedactionConfiguration.IsVideoRedacted: true });

        /// <summary>
        /// The help text shows when neither a preview stream nor a snapshot image is displayed.
        /// </summary>
        public bool IsShowingHelpText => StreamViewModel == null && SnapshotImageSource is null;

        public bool IsIncidentReportMode
        {
            get => (bool)Get()!;
            // Besides storing the value, the setter renames the tab and swaps its icon. It also
            // recomputes permissions, because HasPermissionToExport is evaluated differently per
            // mode, and raises the texts that depend on the mode.
            set
            {
                Set(value);
                Name = value ? Resources.IncidentReport : Resources.Export;
                IconTemplateKey = value
                    ? IconKeys.IncidentReportIconTemplate
                    : IconKeys.ExportRecordingsIconTemplate;
                RefreshPermissions();
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ExportButtonText)));
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(SwitchModeButtonText)));
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ExportSummary)));
            }
        }

        public string ExportButtonText =>
            !IsIncidentReportMode ? Resources.ExportToFolder : Resources.ExportTabViewModel_CreateIncidentReport;

        public string SwitchModeButtonText => !IsIncidentReportMode
            ? Resources.ExportTabViewModel_SwitchToIncidentReport
            : Resources.ExportTabViewModel_SwitchToExport;

        public string? ExportFolderName
        {
            get => (string?)Get();
            set => Set(value);
        }

        public bool AppendCameraNameAndTimestamp
        {
            get => (bool)Get()!;
            set => Set(value);
        }

        /// <summary>
        /// Recomputed on every read, so the tooltip shows the current local time formatted by the
        /// safe date-time helper.
        /// </summary>
        public string ExportFolderNameTooltip =>
            CoreResources.FormatUI(Resources.ExportTabView_ExportNameToolTip, PathUtilities.GetSafeDateTimeString(DateTime.Now.ToLocalTime()));

        public string? Description
        {
            get => (string?)Get();
            set => Set(value);
        }

        public string? ReferenceId
        {
            get => (string?)Get();
            set => Set(value);
        }

        public string? Category
        {
            get => (string?)Get();
            set => Set(value);
        }

        public string ExportSummary
        {
            get
            {
                // Durations are summed over non-snapshot requests only, as End minus Start, so
                // each recording must have an End value.
                var snapshots = Requests.Where(r => r.IsSnapshot);
                var recordings = Requests.Where(r => !r.IsSnapshot);

                var totalDuration = TimeSpan.FromTicks(recordings.Sum(item => (item.End!.Value - item.Start).Ticks));
                // One of four texts is chosen. Recordings of 2 and 3 minutes plus one snapshot
                // give the combined text with 5 minutes, 2 recordings and 1 snapshot. Snapshots
                // alone, or with zero-length recordings, give the snapshot-only text. Recordings
                // with a non-zero total give the recordings-only text. Anything else gives an
                // empty string.
                if (snapshots.Any() && !totalDuration.Equals(TimeSpan.Zero))
                {
                    return string.Format(CultureInfo.InvariantCulture, Resources.ExportTabViewModel_SummaryRecordingsSnapshots, totalDuration.ToDescription("-"), recordings.Count(), snapshots.Count());
                }

                if (snapshots.Any())
                {
                    return string.Format(CultureInfo.InvariantCulture,
                        Resources.ExportTabViewModel_SummarySnapshots, snapshots.Count());
                }

                if (!totalDuration.Equals(TimeSpan.Zero))
                {
                    return string.Format(CultureInfo.InvariantCulture,
                        Resources.ExportTabViewModel_SummaryRecordings, totalDuration.ToDescription("-"), recordings.Count());
                }

                return string.Empty;
            }
        }

        public string? Password
        {
            get => (string?)Get();
            set
            {
                Set(value);
                // The confirmation validator reads Password, so every property change is raised to
                // refresh both fields and anything else bound to validity.
                NotifyAllPropertiesChanged();
            }
        }

        public string? ConfirmedPassword
        {
            get => (string?)Get();
            set
            {
                Set(value);
                // Raises every property, as the Password setter does, so both password fields
                // re-evaluate together.
                NotifyAllPropertiesChanged();
            }
        }

        public ImageSource? SnapshotImageSource
        {
            get => (ImageSource?)Get();
            set
            {
                Set(value);
                // IsShowingHelpText also depends on the snapshot image.
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsShowingHelpText)));
            }
        }

        public bool ShowMp4AudioWarning
        {
            get => (bool)Get()!;
            set => Set(value);
        }

        public override bool IsActive
        {
            get => base.IsActive;
            set
            {
                // The active state is forwarded to the current preview stream. New streams created
                // in UpdatePreviewStream copy IsActive when they are built.
                base.IsActive = value;
                if (StreamViewModel != null)
                {
                    StreamViewModel.IsActive = value;
                }
            }
        }

        public IList<MediaContainerFormat> ContainerFormats
        {
            get
            {
                // The ASF format is offered only when its development feature flag is on;
                // otherwise only Matroska and MP4 are listed.
                if (DevelopmentFeatures.EnableAsf)
                    return new[]
                    {
                        MediaContainerFormat.Matroska,
                        MediaContainerFormat.MP4,
                        MediaContainerFormat.ASF
                    };
                else
                    return new[]
                    {
                        MediaContainerFormat.Matroska,
                        MediaContainerFormat.MP4
                    };
            }
        }

        /// <summary>
        /// A new collection is built on every read, so binding consumers never share one instance.
        /// </summary>
        public ConcurrentObservableCollection<AcsCore.Transcoding.TranscodingVideoEncodingFormat> EncodingList =>
            new ConcurrentObservableCollection<AcsCore.Transcoding.TranscodingVideoEncodingFormat>
            {
                AcsCore.Transcoding.TranscodingVideoEncodingFormat.Original,
                AcsCore.Transcoding.TranscodingVideoEncodingFormat.Mpeg4,
                AcsCore.Transcoding.TranscodingVideoEncodingFormat.H264
            };

        /// <summary>
        /// Resets the folder name and the append flag on each load, then attaches the settings,
        /// selection and timeline handlers. It also subscribes to every request and selected item
        /// already present, because the change handlers only cover later additions.
        /// </summary>
        public override void OnLoaded()
        {
            base.OnLoaded();
            ExportFolderName = string.Empty;
            AppendCameraNameAndTimestamp = false;
            RecordingUserSettings.PropertyChanged += OnPropertyChanged;
            SelectedRequests.CollectionChanged += OnSelectedRecordingsChanged;
            playbackModule.TimelineViewModel.PropertyChanged += TimelineViewModelOnPropertyChanged;
            SubscribeOnRecordingsChanged(Requests);
            SubscribeOnSelectedRecordingsChanged(SelectedRequests);
            // When nothing is selected, the request with the earliest Start is selected. Adding it
            // raises OnSelectedRecordingsChanged, which subscribes to it and requests a preview
            // rebuild.
            if (!SelectedRequests.Any() && Requests.Any())
            {
                SelectedRequests.Add(Requests.OrderBy(r => r.Start).First());
            }
        }

        /// <summary>
        /// Detaches exactly the handlers that OnLoaded attached.
        /// </summary>
        public override void OnUnloaded()
        {
            base.OnUnloaded();
            RecordingUserSettings.PropertyChanged -= OnPropertyChanged;
            SelectedRequests.CollectionChanged -= OnSelectedRecordingsChanged;
            playbackModule.TimelineViewModel.PropertyChanged -= TimelineViewModelOnPropertyChanged;
            UnsubscribeOnRecordingsChanged(Requests);
            UnsubscribeOnSelectedRecordingsChanged(SelectedRequests);
        }

        public override void OnNavigatedTo()
        {
            base.OnNavigatedTo();
            // Forwards navigation to the current preview stream. Bounding boxes are then reapplied
            // for the current timeline position.
            StreamViewModel?.OnNavigatedTo(false);
            RefreshRedactionController();
        }

        public override void OnNavigatedFrom()
        {
            base.OnNavigatedFrom();
            StreamViewModel?.OnNavigatedFrom(false);
        }

        public override bool OnTabRemoving(bool isForced = false)
        {
            // A forced removal or an empty list closes the tab without asking.
            if (isForced || !Requests.Any())
            {
                return base.OnTabRemoving(isForced);
            }

            // Otherwise the tab closes only when the user answers Yes to the unsaved-changes
            // warning.
            return viewService.ShowMessageBoxWithTelemetry(
                       this,
                       Resources.Tab_Closing_UnsavedChanges_Warning,
                       Name,
                       MessageBoxButton.YesNo,
                       MessageBoxImage.Warning,
                       UserInteractionTelemetryResources.ClosingThisTabWillDiscardChanges) ==
                   MessageBoxResult.Yes;
        }

        public override void OnTabRemoved()
        {
            // Detaches the handlers attached in OnTabAdded before clearing, so clearing Requests
            // does not run RefreshProperties.
            base.OnTabRemoved();
            serverSettingsCacheService.FlushPerformed -= RefreshProperties;

            Requests.CollectionChanged -= OnRecordingsChanged;

            // Clear also empties the selection and closes redaction tabs. Description, reference
            // ID and passwords are then reset, with a new GUID as the reference ID.
            Clear();
            Description = string.Empty;
            ReferenceId = Guid.NewGuid().ToString();
            Password = string.Empty;
            ConfirmedPassword = string.Empty;

            foreach (var openTab in tabService.Tabs.Where(t => t is IVideoRedactionTabViewModel).ToList())
            {
                tabService.RemoveTab(openTab);
            }

            if (StreamViewModel != null)
            {
                // Only the handler is detached here; StreamViewModel itself is left in place.
                StreamViewModel.SmoothVideoViewModel.PropertyChanged -= SmoothVideoViewModelOnPropertyChanged;
            }
        }

        public override void OnTabAdded()
        {
            base.OnTabAdded();

            // Server settings flushes refresh categories, modes and permissions.
            serverSettingsCacheService.FlushPerformed += RefreshProperties;

            Requests.CollectionChanged += OnRecordingsChanged;

            // Runs an immediate refresh so the mode flags and permissions exist before any request
            // is added.
            RefreshProperties(this, EventArgs.Empty);
        }

        /// <summary>
        /// Rebuilds request models from draft DTOs and appends them to Requests without clearing
        /// existing ones. A snapshot DTO becomes an image-based request, tied to its camera when
        /// found or else built from the entity name and server ID. A recording DTO whose camera is
        /// not found is skipped.
        /// </summary>
        public void LoadExportRequests(IEnumerable<ExportRequestDto> request, CancellationToken ct)
        {
            foreach (var requestDto in request)
            {
                // Cancellation is checked once per DTO. Requests added before the cancellation
                // stay in the list, and the exception propagates to the caller.
                ct.ThrowIfCancellationRequested();
                var camera = cameraCacheService.FindCamera(new CameraId(requestDto.CameraId, (ServerId)requestDto.ServerId));

                ExportRequestParameters parameters;

                if (requestDto.Snapshot != null && requestDto.Snapshot.Any())
                {
                    using (var stream = new MemoryStream(requestDto.Snapshot))
                    {
                        try
                        {
                            // OnLoad caching makes EndInit read the whole stream, so the
                            // MemoryStream can be disposed afterwards. Freeze makes the image
                            // usable from other threads, which matters because LoadExport calls
                            // this from Task.Run.
                            var image = new BitmapImage();
                            image.BeginInit();
                            image.StreamSource = stream;
                            image.CacheOption = BitmapCacheOption.OnLoad;
                            image.EndInit();
                            image.Freeze();

                            parameters = camera == null
                                ? new ExportRequestParameters(requestDto.EntityName, requestDto.Start, image, (ServerId)requestDto.ServerId)
                                : new ExportRequestParameters(camera, requestDto.Start, image);
                        }
                        finally
                        {
                            // Runs whether or not decoding throws; a decoding exception still
                            // propagates and stops the load.
                            dispatcherService.EnsureSafeThreadPoolAccess();
                        }
                    }
                }
                else
                {
                    if (camera == null)
                    {
                        continue;
                    }

                    // Recording DTOs must carry an End value, which is passed for two of the
                    // parameters. Icons, events and recordings are converted against the found
                    // camera.
                    parameters = new ExportRequestParameters(
                        camera,
                        requestDto.QualityLevels?.ToList(),
                        Converter.ToTimelineIcons(RecordingUserSettings, themeImageCache, requestDto.Icons, camera),
                        requestDto.AudioTrackDto,
                        requestDto.Start,
                        requestDto.End!.Value,
                        requestDto.End!.Value,
                        TimelineConverter.ConvertToEventType(requestDto.RuleType),
                        null,
                        requestDto.ExtendedStart,
                        requestDto.ExtendedEnd,
                        Converter.ToEventModels(requestDto.Events, camera),
                        Converter.ToRecordingModels(requestDto.Recordings, camera));
                }


                // Per-request notes, quality and audio choices are copied after the model is
                // created.
                var exportRequest = requestProvider(parameters);
                exportRequest.Notes = requestDto.Notes;
                exportRequest.QualityLevel = requestDto.QualityLevel;
                exportRequest.IsAudioEnabled = requestDto.IsAudioEnabled;

                // Redaction data is restored only when the redacted flag is set; bounding boxes
                // stored without it are ignored.
                if (requestDto.VideoRedactionConfiguration.IsVideoRedacted)
                {
                    exportRequest.VideoRedactionConfiguration.BackgroundMaskingEffect =
                        requestDto.VideoRedactionConfiguration.BackgroundMaskingEffect;
                    exportRequest.VideoRedactionConfiguration.IsVideoRedacted = true;

                    foreach (var box in requestDto.VideoRedactionConfiguration.BoundingBoxes)
                    {
                        // Key frames are sorted by timestamp. A box without key frames makes First
                        // throw, which aborts the rest of the load.
                        var keyFrames = box.KeyFrames.OrderBy(k => k.TimeStamp).ToList();
                        var firstFrame = keyFrames.First();

                        // The box's initial position and size are taken from its earliest key
                        // frame.
                        var boundingBox = new BoundingBoxModel(
                            box.Id,
                            box.MaskingEffect,
                            new Point(firstFrame.PositionX, firstFrame.PositionY),
                            new BindableSize(firstFrame.SizeX, firstFrame.SizeY))
                        {
                            Id = box.Id
                        };

                        foreach (var keyFrameDto in keyFrames)
                        {
                            // Each saved key frame becomes a new key frame for the camera at that
                            // time, carrying its stored size and position.
                            var keyFrame = keyFrameProvider(camera, keyFrameDto.TimeStamp, box.Id);
                            keyFrame.Size = new Size(keyFrameDto.SizeX, keyFrameDto.SizeY);
                            keyFrame.BoundingBoxPosition = new Point(keyFrameDto.PositionX, keyFrameDto.PositionY);
                            // The earliest frame is the start point. The latest frame is the end
                            // point only when the box has one: frames at t1, t2 and t3 give start
                            // t1 and end t3, or just start t1 without an end point.
                            keyFrame.IsStartPoint = keyFrames.IndexOf(keyFrameDto) == 0;
                            keyFrame.IsEndPoint = box.HasEndPoint && keyFrames.IndexOf(keyFrameDto) == keyFrames.Count - 1;

                            boundingBox.KeyFrames.Add(keyFrame);
                        }

                        exportRequest.VideoRedactionConfiguration.BoundingBoxes.Add(boundingBox);
                    }
                }

                // When the tab has been added, this raises OnRecordingsChanged, which refreshes
                // names and modes and subscribes to the request's redaction changes.
                Requests.Add(exportRequest);
            }
        }

        /// <summary>
        /// Only valid recordings and snapshots are added; other requests are dropped silently.
        /// Audio is switched on only when the request has audio and its server's export settings
        /// default to including it, so missing settings leave audio off.
        /// </summary>
        public void AddExportRequests(IEnumerable<ExportRequestModel> exportRequests, CancellationToken ct)
        {
            foreach (var request in exportRequests.Where(IsValidExportRequest))
            {
                ct.ThrowIfCancellationRequested();

                var exportConfigurationSettings = serverSettingsCacheService.GetServerSettings(request.ServerId)?.ExportConfigurationSettings;

                request.IsAudioEnabled = request.HasAudio && exportConfigurationSettings?.IncludeAudioDefaultValue == true;
                Log.Debug($"Add export request to export tab. ({request})");
                Requests.Add(request);

                // The tab's notification count grows by one for each request actually added.
                IncreaseNotificationCount();
            }
        }

        /// <summary>
        /// All models are built through the factory before any of them is added. Models that fail
        /// the validity filter are then dropped by the other overload.
        /// </summary>
        public void AddExportRequests(IEnumerable<ExportRequestParameters> requests, CancellationToken ct)
        {
            List<ExportRequestModel> exportRequestModels = new List<ExportRequestModel>();
            foreach (var request in requests)
            {
                ct.ThrowIfCancellationRequested();
                var exportRequestModel = requestProvider(request);
                exportRequestModels.Add(exportRequestModel);
            }

            AddExportRequests(exportRequestModels, ct);
        }

        /// <summary>
        /// Removes the requests matched by camera, event type and either the exact range or the
        /// given position. Unlike the add methods, cancellation ends the loop quietly without
        /// throwing.
        /// </summary>
        public void Remove(IEnumerable<ExportRequestModel>? requests, DateTime? pos, bool forceExactPosition, CancellationToken ct)
        {
            foreach (var exportRequest in GetExportRecordingsToRemove(requests, pos, forceExactPosition))
            {
                if (ct.IsCancellationRequested)
                {
                    return;
                }

                RemoveRequest(exportRequest);
            }
        }

        /// <summary>
        /// Removes requests on the same camera as any given request that lie fully inside the given
        /// range, where a null bound is unbounded. With start 10:00 and end 11:00, a request from
        /// 10:15 to 10:30 is removed and one from 09:50 to 10:30 is kept.
        /// </summary>
        public void Remove(IEnumerable<ExportRequestModel>? requests, DateTime? start, DateTime? end, CancellationToken ct)
        {
            foreach (var r in Requests.Where(r => requests?.Any(m => ExportHelper.IsSameCamera(r, m)) == true && (start == null || r.Start >= start) && (end == null || end >= r.End)))
            {
                if (ct.IsCancellationRequested)
                {
                    return;
                }

                RemoveRequest(r);
            }
        }

        public void Clear()
        {
            // The selection is cleared before Requests, so it never points at removed items.
            SelectedRequests.Clear();
            Requests.Clear();

            ClearNotificationCount();

            // Every open redaction tab is closed, not only those belonging to the removed
            // requests.
            foreach (var openTab in tabService.Tabs.Where(t => t is IVideoRedactionTabViewModel).ToList())
            {
                tabService.RemoveTab(openTab);
            }
        }

        private bool IsValidExportRequest(ExportRequestModel request)
        {
            // A request counts as valid when it is a valid recording or when it is a snapshot.
            return request is { IsValidRecording: true } or { IsSnapshot: true };
        }

        /// <summary>
        /// BatchFunc of the batch helper; it runs the preview rebuild on the UI thread.
        /// </summary>
        private Task BatchedUpdatePreviewStreamAsync()
        {
            return dispatcherService.DispatchOnUIThreadAsync(UpdatePreviewStream);
        }

        private IEnumerable<ExportRequestModel> GetSelectedRequestsDisplayedInPreviewStream()
        {
            // Decides what the preview shows. Any selected snapshot wins, and only the first one
            // is shown. Selections spanning more than one camera show nothing.
            var s = SelectedRequests.Cast<ExportRequestModel>().ToList();
            if (s.Any(r => r.IsSnapshot))
            {
                return s.Where(r => r.IsSnapshot).Take(1);
            }

            if (s.Select(s => s.Camera).Distinct().Count() != 1)
            {
                return new List<ExportRequestModel>();
            }

            // For one camera, all non-redacted requests are shown together. If every one is
            // redacted, only the first is shown: three selected with one redacted yields the other
            // two.
            var notRedactedRequests = s.Where(r => !r.VideoRedactionConfiguration.IsVideoRedacted).ToList();
            return notRedactedRequests.Any() ? notRedactedRequests : s.Where(r => r.VideoRedactionConfiguration.IsVideoRedacted).Take(1);
        }

        /// <summary>
        /// Rebuilds the preview from the displayed requests. A snapshot shows its image, an empty
        /// result removes the stream, and otherwise the timeline content, markers, selection and a
        /// new stream view model are rebuilt.
        /// </summary>
        private void UpdatePreviewStream()
        {
            // The redaction flags are raised first, because this method also runs after redaction
            // changes.
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsVideoRedacted)));
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsAnyVideoRedacted)));

            // Selected requests is always on the UI thread
            var selectedRequests = GetSelectedRequestsDisplayedInPreviewStream().ToList();

            if (selectedRequests.Any(r => r.IsSnapshot))
            {
                // The snapshot path shows the image and drops the stream, so IsShowingHelpText
                // becomes false.
                var snapshotModel = selectedRequests.FirstOrDefault(r => r.IsSnapshot);
                SnapshotImageSource = snapshotModel?.Snapshot;

                StreamViewModel?.OnNavigatedFrom(true);
                StreamViewModel = null;
                return;
            }

            // The image is cleared before any stream path, so an image and a stream are never
            // shown together.
            SnapshotImageSource = null;
            
            if (!selectedRequests.Any())
            {
                // An empty result detaches the stream handler and navigates the old stream away
                // before dropping it.
                if (StreamViewModel != null)
                {
                    StreamViewModel.SmoothVideoViewModel.PropertyChanged -= SmoothVideoViewModelOnPropertyChanged;
                }

                StreamViewModel?.OnNavigatedFrom(true);
                StreamViewModel = null;

                return;
            }

            var firstRequest = selectedRequests.First();
            // A single request uses its own recordings; several requests are merged into one list.
            var recordings = selectedRequests.Count() > 1
                ? selectedRequests.ToRecordings()
                : firstRequest.Recordings;

            // The static collections are emptied first so nothing from the previous selection
            // remains.
            playbackModule.TimelineViewModel.StaticRecordings.Clear();
            playbackModule.TimelineViewModel.StaticEvents.Clear();
            playbackModule.TimelineViewModel.StaticIcons.Clear();

            playbackModule.TimelineViewModel.StaticRecordings.AddRange(recordings);

            // The span runs from the earliest start to the latest end of the recordings and is
            // widened by LimitMargin for the timeline limits.
            var firstRecordingStart = recordings.OrderBy(ev => ev.StartInPage).FirstOrDefault()!.StartInPage;
            var lastRecordingEnd = recordings.OrderByDescending(ev => ev.EndInPage).FirstOrDefault()!.EndInPage;

            playbackModule.TimelineViewModel.LimitStart = firstRecordingStart - LimitMargin;
            playbackModule.TimelineViewModel.LimitEnd = lastRecordingEnd + LimitMargin;

            // Events are cropped to the span, and only icons inside the span are kept.
            playbackModule.TimelineViewModel.StaticEvents.AddRange(selectedRequests
                .SelectMany(r => r.Events)
                .Select(e => (EventModel)e.Crop(firstRecordingStart, lastRecordingEnd)));

            playbackModule.TimelineViewModel.StaticIcons.AddRange(selectedRequests
                .SelectMany(r => r.Icons)
                .Where(i => i.IsInsideRange(firstRecordingStart, lastRecordingEnd)));

            // Markers appear only for a single request, placed at its start and end. Dragging them
            // trims the request in TimelineViewModelOnPropertyChanged.
            if (selectedRequests.Count() == 1)
            {
                playbackModule.TimelineViewModel.IsShowingMarkers = true;
                playbackModule.TimelineViewModel.FirstMarkerPosition = firstRequest.Start;
                playbackModule.TimelineViewModel.SecondMarkerPosition = firstRequest.End;
            }
            else
            {
                playbackModule.TimelineViewModel.IsShowingMarkers = false;
            }

            SetTimelineSelection(selectedRequests);

            // Computed before the stream is replaced: true when the new first request uses the
            // same camera as the current stream.
            var isKeepingPosition = firstRequest.Camera == StreamViewModel?.CameraViewFrame.Camera;
            // The request is muted when audio is disabled for it or when it has no audio track.
            var cameraViewFrame = new CameraViewFrame
            {
                Camera = firstRequest.Camera,
                Name = firstRequest.Camera?.Name,
                IsVideoRedacting = firstRequest.VideoRedactionConfiguration.IsVideoRedacted,
                RecordingIsMuted = !firstRequest.IsAudioEnabled || firstRequest.AudioTrackDto == null
            };

            // The timeline position is captured now, before the new stream and module switch can
            // move it.
            var timelinePosition = playbackModule.TimelineViewModel.Position;

            // A new stream view model is created on every rebuild. It is bound to the shared
            // playback module, takes this tab's ID and current active state, and uses the default
            // quality when the request has none.
            var viewModel = streamProvider(cameraViewFrame, TabId);
            viewModel.RegisterModule(this.playbackModule);
            viewModel.ChangeModule(playbackModule);
            viewModel.IsSelected = true;
            viewModel.IsActive = IsActive;
            viewModel.FillMode = FillMode.Uniform;
            viewModel.IsPlaybackMode = true;
            viewModel.QualityLevel = firstRequest.QualityLevel ?? default;

            // While the tab is shown, the old stream is navigated away and the new one navigated
            // to. Otherwise the new stream starts in the navigated-from state.
            if (IsNavigatedTo)
            {
                StreamViewModel?.OnNavigatedFrom(true);
                viewModel.OnNavigatedTo(true);
            }
            else
            {
                viewModel.OnNavigatedFrom(true);
            }

            // Assigning the property raises IsShowingHelpText, and the handler keeps redaction in
            // step with the new stream's controller.
            StreamViewModel = viewModel;
            StreamViewModel.SmoothVideoViewModel.PropertyChanged += SmoothVideoViewModelOnPropertyChanged;

            viewModel.ShowOverlays = firstRequest.ShowOverlay;

            // Deferred to ContextIdle so the new stream is set up before seeking. The old position
            // is kept only when the camera is the same and some displayed request contains it. A
            // position of 10:03 with one request covering 10:00 to 10:05 stays at 10:03; anything
            // else jumps to the first request's start.
            dispatcherService.BeginDispatchOnUIThread(() =>
                {
                    playbackModule.TimelineViewModel.RefreshTimelinePages(true);

                    if (isKeepingPosition && selectedRequests.Any(r =>
                            r.Start <= timelinePosition && timelinePosition <= r.End))
                    {
                        playbackModule.GoToPosition(timelinePosition);
                    }
                    else
                    {
                        playbackModule.GoToPosition(firstRequest.Start);
                    }

                    RefreshRedactionController();
                },
                DispatcherPriority.ContextIdle);
        }

        /// <summary>
        /// Finds the first selected request whose extended range contains the current timeline
        /// position. It then passes that request's redaction configuration, or null when none
        /// matches, to the redaction service together with the current stream's controller, which
        /// may also be null.
        /// </summary>
        private void RefreshRedactionController()
        {
            var requests = SelectedRequests.Cast<ExportRequestModel>().ToList();

            var pos = playbackModule.TimelineViewModel.Position;

            var request = requests.FirstOrDefault(r => r.ExtendedStart <= pos && pos <= r.ExtendedEnd);

            redactionControllerService.ApplyAllBoundingBoxes(StreamViewModel?.SmoothVideoViewModel?.StreamController?.RedactionController, request?.VideoRedactionConfiguration);
        }

        /// <summary>
        /// A replaced stream controller has a new redaction controller, so the bounding boxes must
        /// be applied to it again.
        /// </summary>
        private void SmoothVideoViewModelOnPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(ISmoothVideoViewModel.StreamController))
            {
                return;
            }
            
            RefreshRedactionController();
        }

        /// <summary>
        /// Exports in order: validate, refresh permissions, keep only exportable requests, require
        /// a category in incident mode, ask for a signature when needed, convert to DTOs, pick a
        /// folder in export mode, then start the job under a progress dialog.
        /// </summary>
        private async Task ExportAsync()
        {
            if (!Validate())
            {
                return;
            }

            string? digitalSignature = null;

            // HasPermissionToExport is read on the next line, so it is recomputed for the current
            // mode.
            RefreshPermissions();

            // Requests without permission or validity are left out silently. The user is told only
            // when nothing at all remains.
            var toExport = Requests.Where(r => (r.IsValidRecording || r.IsSnapshot) && r.HasPermissionToExport).ToList();
            if (!toExport.Any())
            {
                viewService.ShowMessageBoxWithTelemetry(
                    this,
                    Resources.ExportViewModel_NothingToExport,
                    Resources.Export,
                    MessageBoxButton.OK,
                    MessageBoxImage.Information,
                    UserInteractionTelemetryResources.NothingToExport);
                return;
            }

            // Incident reports need a category.
            if (IsIncidentReportMode && string.IsNullOrWhiteSpace(Category))
            {
                viewService.ShowMessageBoxWithTelemetry(
                    this,
                    Resources.ExportIncidentReport_NoCategory,
                    Resources.Export,
                    MessageBoxButton.OK,
                    MessageBoxImage.Information,
                    UserInteractionTelemetryResources.NoCategory);
                return;
            }

            // The signature dialog appears only when exporting recordings to ASF with digital
            // signatures enabled. Cancelling it aborts the export, and the chosen password setting
            // is saved back to user settings.
            if (Requests.Any(r => !r.IsSnapshot) && !IsIncidentReportMode &&
                RecordingUserSettings.AddDigitalSignature &&
                RecordingUserSettings.MediaContainerFormat == MediaContainerFormat.ASF)
            {
                var dialog = new DigitalSignatureDialog
                {
                    Owner = View.FindOwner() ?? System.Windows.Application.Current.MainWindow,
                    UsePassword = RecordingUserSettings.UsePasswordForDigitalSignature
                };

                if (dialog.ShowDialog() == true)
                {
                    RecordingUserSettings.UsePasswordForDigitalSignature = dialog.UsePassword;
                    digitalSignature = dialog.Password;
                }
                else
                {
                    Log.Info("User canceled export");
                    return;
                }
            }

            // Get all requests from selected recordings
            var requestDtos = ExportHelper.Convert(toExport,
                RecordingUserSettings.IncludeNotesInExport,
                RecordingUserSettings.IncludeJsonMetadataInExport && DevelopmentFeatures.IncludeJsonOnExport,
                true);

            // The folder dialog runs only in export mode, and cancelling it aborts the export. The
            // DTOs above include notes per user setting, and JSON metadata only when both its
            // setting and the development flag are on.
            if (!IsIncidentReportMode && !TrySetFolder())
            {
                Log.Info("User canceled export");
                return;
            }

            // Set to false inside the progress callback when starting the job fails. It is read
            // after the dialog closes so the error box is not shown on top of the progress view.
            var success = true;

            await progressService.ShowProgressWithTelemetryAsync(this, async (model, ct) =>
            {
                model.Title = Resources.Export;
                model.Message = CoreResources.FormatUI(
                    Resources.Export_ExportingMultipleMessage,
                    toExport.Count(r => !r.IsSnapshot),
                    toExport.Count(r => r.IsSnapshot));

                if (IsIncidentReportMode)
                {
                    // A blank reference ID is replaced with a new GUID before the report job
                    // starts.
                    if (string.IsNullOrWhiteSpace(ReferenceId))
                    {
                        ReferenceId = Guid.NewGuid().ToString();
                    }

                    try
                    {
                        await incidentReportFacade.StartExportIncidentReportJobAsync(requestDtos, ReferenceId, Category!, Description, ct);
                    }
                    catch (Exception ex)
                    {
                        Log.Error($"Incident report failed unexpectedly. {ex}");
                        success = false;
                    }
                }
                else
                {
                    // Collects the distinct server IDs of the DTOs for the export task. The task
                    // receives the signature, zip password, folder name and append flag, and it is
                    // registered before the job starts so its TaskId can be passed on. A failed
                    // start unregisters it again.
                    var serverIds = requestDtos.GroupBy(e => e.ServerId).Select(g => (ServerId)g.Key).ToArray();
                    var exportTask = taskProvider.Invoke(serverIds);
                    exportTask.Initialize(digitalSignature, Password, ExportFolderName, AppendCameraNameAndTimestamp);

                    jobScheduler.RegisterClientTask(exportTask);
                    try
                    {
                        await exportFacade.ExportRecordingsJobAsync(requestDtos, exportTask.TaskId, ct);
                    }
                    catch (Exception ex)
                    {
                        Log.Error($"Export failed unexpectedly. {ex}");
                        jobScheduler.UnRegisterClientTask(exportTask);
                        success = false;
                    }
                }

                if (success)
                {
                    // The tab is closed only after the job has started successfully.
                    await tabService.RemoveTabAsync(this, true);
                }
            }, UserInteractionTelemetryResources.ExportingRecordingsAndSnapshots);

            if (!success)
            {
                viewService.ShowMessageBoxWithTelemetry(
                    this,
                    Resources.ExportFailed,
                    Resources.Export,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error,
                    UserInteractionTelemetryResources.FailedToExport);
            }
        }

        /// <summary>
        /// Returns false when the dialog is cancelled or returns an empty path. The dialog starts
        /// at the last export path, and the chosen path is saved back as the new default.
        /// </summary>
        private bool TrySetFolder()
        {
            var folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog
            {
                SelectedPath = RecordingUserSettings.ExportVideoPath,
                Description = Resources.ExportDialog_SelectFolder
            };

            using (folderBrowserDialog)
            {
                if (folderBrowserDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK ||
                    string.IsNullOrEmpty(folderBrowserDialog.SelectedPath))
                {
                    return false;
                }

                RecordingUserSettings.ExportVideoPath = folderBrowserDialog.SelectedPath;
            }

            return true;
        }

        private void RemoveRecordings(object? o)
        {
            // The command parameter is the clicked item, if any.
            var requestModel = o as ExportRequestModel;

            var exportRecordings = new List<ExportRequestModel>();

            // With a selection, a null parameter or a selected parameter removes the whole
            // selection; an unselected parameter removes only itself. Clicking an unselected item
            // while two others are selected removes just that item.
            if (SelectedRequests.Any() && (requestModel == null || SelectedRequests.Contains(requestModel)))
            {
                // Copied to a list because RemoveRequest changes the collections during the loop.
                exportRecordings = SelectedRequests.Cast<ExportRequestModel>().ToList();
            }
            else if (requestModel != null)
            {
                exportRecordings.Add(requestModel);
            }
            else
            {
                return;
            }

            // The confirmation text is singular or plural depending on the count; any answer other
            // than Yes keeps everything.
            if (viewService.ShowMessageBoxWithTelemetry(
                    this,
                    exportRecordings.Count > 1 ? Resources.ExportViewModel_RemoveWarning_Many : Resources.ExportViewModel_RemoveWarning,
                    Resources.Export,
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Information,
                    UserInteractionTelemetryResources.RemoveItemFromExportList) !=
                MessageBoxResult.Yes)
            {
                return;
            }

            foreach (var exportModel in exportRecordings)
            {
                RemoveRequest(exportModel);
            }
        }

        private void RemoveRequest(ExportRequestModel model)
        {
            // Besides removing the request, this closes a redaction tab whose Recording equals the
            // model.
            Requests.Remove(model);
            var exportRequestTab = tabService.Tabs.FirstOrDefault(t =>
                t is IVideoRedactionTabViewModel { } t2 &&
                Equals(t2.Recording, model));
            if (exportRequestTab != null)
            {
                tabService.RemoveTab(exportRequestTab);
            }
        }

        private bool CanOpenRedactionTab(object? o)
        {
            // A passed request decides on its own. Without one, exactly one selected request must
            // be a valid, redactable recording.
            if (o is ExportRequestModel request)
            {
                return request is { IsValidRecording: true } && request.IsRedactable;
            }

            if (SelectedRequests.Count == 1)
            {
                if (SelectedRequests.FirstOrDefault() is ExportRequestModel selectedRequest)
                {
                    return selectedRequest is { IsValidRecording: true } && selectedRequest.IsRedactable;
                }
            }

            return false;
        }

        private void OpenRedactionTab(object? o)
        {
            // Falls back to the first selected item. A null result reaches OpenVideoRedactionTab,
            // which ignores it.
            var exportRequest =
                (o as ExportRequestModel) ??
                (SelectedRequests.FirstOrDefault() as ExportRequestModel);

            OpenVideoRedactionTab(exportRequest);
        }

        private bool CanRemoveVideoRedaction()
        {
            // Exactly one selected request, and it must already be redacted.
            if (SelectedRequests.Count != 1)
            {
                return false;
            }

            return SelectedRequests.FirstOrDefault() is ExportRequestModel
                   {
                       VideoRedactionConfiguration.IsVideoRedacted: true
                   };
        }

        private void RemoveVideoRedaction()
        {
            if (SelectedRequests.Count != 1)
            {
                return;
            }

            var exportRequest = SelectedRequests.FirstOrDefault() as ExportRequestModel;
            // Removal works on the selected request's configuration and the current stream's
            // redaction controller, either of which may be null.
            redactionControllerService.RemoveVideoRedaction(
                this,
                StreamViewModel?.SmoothVideoViewModel?.StreamController?.RedactionController, 
                exportRequest?.VideoRedactionConfiguration);
        }

        private bool CanEditNotes()
        {
            // Notes can be edited only for exactly one selected request.
            return SelectedRequests.Count == 1 && SelectedRequests.FirstOrDefault() is ExportRequestModel;
        }

        private void EditNotes()
        {
            (SelectedRequests?.FirstOrDefault() as ExportRequestModel)?.EditNotesCommand.Execute(null);
        }

        private bool CanRemoveRequests(object? o)
        {
            return o is ExportRequestModel || SelectedRequests.Any();
        }

        /// <summary>
        /// Lazily yields, for each given model, the requests with the same event type and camera.
        /// In exact mode the start and end must also match; otherwise pos must lie within the
        /// request's Start and End, inclusive. A null pos makes the lifted comparisons false, so
        /// nothing is yielded. A request matching several models is yielded more than once.
        /// </summary>
        private IEnumerable<ExportRequestModel> GetExportRecordingsToRemove(IEnumerable<ExportRequestModel>? requests,
            DateTime? pos, bool forceExactPosition = false)
        {
            if (requests == null)
            {
                yield break;
            }

            foreach (var model in requests)
            {
                IEnumerable<ExportRequestModel>? results;

                if (forceExactPosition)
                {
                    results = Requests.Where(r =>
                        r?.EventType == model.EventType
                        && r?.Camera == model.Camera
                        && r?.Start == model.Start
                        && r?.End == model.End);
                }
                else
                {
                    results = Requests.Where(r =>
                        r?.EventType == model.EventType
                        && r?.Camera == model.Camera
                        && pos >= r?.Start
                        && pos <= r?.End);
                }


                foreach (var exportRequest in results)
                {
                    yield return exportRequest;
                }
            }
        }

        /// <summary>
        /// Null requests and snapshots are ignored. A tab already open for this exact instance is
        /// selected; otherwise a new redaction tab is added to this tab's group.
        /// </summary>
        private void OpenVideoRedactionTab(ExportRequestModel exportRequest)
        {
            if (exportRequest is not { IsSnapshot: false })
                return;

            var existingRedactionTabExportTab =
                tabService.Tabs.FirstOrDefault(t => t is IVideoRedactionTabViewModel { } t2 &&
                                                    ReferenceEquals(t2.Recording, exportRequest));
            if (existingRedactionTabExportTab != null)
            {
                tabService.RequestSelection(existingRedactionTabExportTab);
            }
            else
            {
                tabService.AddTab(tabProvider(exportRequest), this.TabGroupId, true);
            }
        }


        /// <summary>
        /// Recomputes everything derived from the request list. Server names are appended only when
        /// the requests span more than one server. Categories come before the mode check, and
        /// permissions come after it so they use the final mode. Command states are requeried on
        /// the UI thread at the end.
        /// </summary>
        private void RefreshProperties()
        {
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(ExportSummary)));

            var serverIds = Requests.Select(r => r.ServerId).Distinct().ToList();
            var showServerNames = serverIds.Count > 1;

            RefreshEntityNames(showServerNames);
            RefreshIncidentReportSettings(serverIds);
            RefreshExportMode(serverIds);
            RefreshPermissions();
            UpdateMp4AudioWarningVisibility();
            dispatcherService.BeginDispatchOnUIThread(CommandManager.InvalidateRequerySuggested);
        }

        private void RefreshPermissions()
        {
            // In incident mode a request is permitted by its camera's incident privilege. A
            // request without a camera falls back to its server's cached incident permission, and
            // a missing cache counts as not permitted.
            if (IsIncidentReportMode)
            {
                foreach (var request in Requests)
                {
                    request.HasPermissionToExport = request.Camera == null
                        ? cacheService.TryGetCache<IUserPermissionCache>(request.ServerId)?.Permissions
                              .CanCreateIncidentReport == true
                        : request.Camera.UserPrivileges.IsIncidentReportEnabled;
                }
            }
            else
            {
                // In export mode a camera request is permitted unless export is prevented on the
                // camera; a request without a camera uses the server's export permission, and a
                // missing cache again denies it.
                foreach (var request in Requests)
                {
                    request.HasPermissionToExport = request.Camera == null
                        ? cacheService.TryGetCache<IUserPermissionCache>(request.ServerId)?.Permissions
                              .CanExportRecordings == true
                        : !request.Camera.UserPrivileges.IsExportPrevented;
                }
            }
        }

        private void RefreshExportMode(List<ServerId> serverIds)
        {
            // With requests, a mode is enabled when any involved server grants it. Without
            // requests, the totals across all servers decide.
            if (Requests.Any())
            {
                isExportModeEnabled = serverIds.Any(serverId =>
                    cacheService.TryGetCache<IUserPermissionCache>(serverId)?.Permissions.CanExportRecordings == true);
                isIncidentModeEnabled = serverIds.Any(serverId =>
                    cacheService.TryGetCache<IUserPermissionCache>(serverId)?.Permissions.CanCreateIncidentReport ==
                    true);
            }
            else
            {
                isExportModeEnabled = userPermissionsCacheService.TotalPermissions.CanExportRecordings;
                isIncidentModeEnabled = userPermissionsCacheService.TotalPermissions.CanCreateIncidentReport;
            }

            // Only export permitted forces export mode. No export permission forces incident mode
            // even when incidents are also not permitted. With both permitted the current mode is
            // kept.
            if (isExportModeEnabled && !isIncidentModeEnabled)
            {
                IsIncidentReportMode = false;
            }
            else if (!isExportModeEnabled)
            {
                IsIncidentReportMode = true;
            }
        }

        private void RefreshIncidentReportSettings(List<ServerId> serverIds)
        {
            // Collects the categories of servers where the user may create incident reports and
            // whose settings are cached, removing duplicates.
            var categories = new List<string>();
            foreach (var serverId in serverIds)
            {
                if (cacheService.TryGetCache<IUserPermissionCache>(serverId)?.Permissions.CanCreateIncidentReport != true ||
                    !serverSettingsCacheService.Settings.ContainsKey(serverId))
                {
                    continue;
                }

                var incidentSettings = serverSettingsCacheService.GetServerSettings(serverId)?.IncidentReportSettings;
                if (incidentSettings == null)
                {
                    continue;
                }

                categories.AddRange(incidentSettings.Categories);

                // A blank description is filled from the first such server's template, after which
                // later templates no longer apply.
                if (string.IsNullOrWhiteSpace(Description))
                {
                    Description = incidentSettings.DescriptionTemplate;
                }
            }

            Categories.Clear();
            Categories.AddRange(categories.Distinct());
            // The current category is kept when it is still offered. Otherwise the first category
            // is used, or null when there are none.
            Category = Categories.FirstOrDefault(c => c == Category);
            if (string.IsNullOrWhiteSpace(Category))
            {
                Category = Categories.FirstOrDefault();
            }
        }

        private void RefreshEntityNames(bool showServerNames)
        {
            // Across several servers the name gets the server name appended, as in "Door (North)
            // ". When the server is unknown a warning is logged and the plain name is used.
            // Requests without an entity name must have a camera.
            if (showServerNames)
            {
                foreach (var request in Requests)
                {
                    var serverName = serverInformationService.TryGetServerInformation(request.ServerId)?.Name;
                    if (serverName == null)
                    {
                        request.Name = request.EntityName ?? request.Camera!.Name;
                        Log.Warn("Could not get server information for camera to be exported. {0}", request.Camera);
                    }
                    else
                    {
                        request.Name = (request.EntityName ?? request.Camera!.Name) + " (" + serverName + ") ";
                    }
                }
            }
            else
            {
                foreach (var request in Requests)
                {
                    request.Name = request.EntityName ?? request.Camera!.Name;
                }
            }
        }

        private void LoadExport()
        {
            // Only one draft file can be chosen, and it must exist.
            var settings = new OpenFileDialogSettings
            {
                Title = Resources.ExportTabViewModel_LoadExport_Title,
                DefaultExt = DefaultFileExtension,
                Filter = Resources.ExportTabViewModel_ExportFilterExtension + "|*.exp",
                CheckFileExists = true,
                InitialDirectory = RecordingUserSettings.ExportVideoPath,
                MultipleSelect = false
            };
            if (viewService.ShowOpenFileDialog(this, settings) != true)
            {
                return;
            }

            // Reading and parsing run on a worker thread under a progress dialog.
            progressService.ShowProgressWithTelemetryAsync(this, (model, ct) => Task.Run(() =>
            {
                model.Title = Resources.Export;
                model.Message = Resources.ExportTabViewModel_LoadExport_Message;
                model.AddErrorMessage<Exception>(Resources.ExportTabViewModel_LoadExport_Error);

                var json = File.ReadAllText(settings.FileName);
                var data = JsonSerializer.Deserialize<SavedExportModel>(json);

                // Reference ID, category and description are overwritten only when the file has
                // non-blank values. The requests are appended to the current list rather than
                // replacing it.
                if (!string.IsNullOrWhiteSpace(data.ReferenceId))
                {
                    ReferenceId = data.ReferenceId;
                }

                if (!string.IsNullOrWhiteSpace(data.Category))
                {
                    Category = data.Category;
                }

                if (!string.IsNullOrWhiteSpace(data.Description))
                {
                    Description = data.Description;
                }

                LoadExportRequests(data.Requests, ct);
            }, ct), UserInteractionTelemetryResources.LoadingExportStateFile).CrashOnFaulted();
        }

        private async void SaveExport(object? o)
        {
            // A parameter of exactly false saves quietly to the last file. Any other value,
            // including null, or the lack of a previous file opens the save dialog.
            if (o is not false || string.IsNullOrWhiteSpace(lastSaveFilePath))
            {
                var settings = new SaveFileDialogSettings
                {
                    AddExtension = true,
                    Filter = Resources.ExportTabViewModel_ExportFilterExtension + "|*.exp",
                    InitialDirectory = RecordingUserSettings.ExportVideoPath,
                    OverwritePrompt = true,
                    RestoreDirectory = true,
                    Title = Resources.ExportTabViewModel_SaveExport_Title,
                    ValidateNames = true
                };

                if (viewService.ShowSaveFileDialog(this!, settings) != true)
                {
                    return;
                }

                // The extension is appended when missing, compared without regard to case: "draft"
                // becomes "draft.exp", while "draft.EXP" is kept.
                if (!settings.FileName.EndsWith(DefaultFileExtension, StringComparison.OrdinalIgnoreCase))
                {
                    settings.FileName += DefaultFileExtension;
                }

                lastSaveFilePath = settings.FileName;
            }


            // Incident fields are stored only in incident mode. Notes and metadata are always
            // included, and the final argument is false here, unlike the true used for export.
            var state = new SavedExportModel
            {
                ReferenceId = IsIncidentReportMode ? ReferenceId : null,
                Category = IsIncidentReportMode ? Category : null,
                Description =  IsIncidentReportMode ? Description : null,
                Requests = ExportHelper.Convert(Requests, true, true, false)
            };

            var success = true;
            // Failures are caught inside the callback and reported after the progress dialog
            // closes.
            await progressService.ShowProgressWithTelemetryAsync(this, TimeSpan.Zero, async (model, ct) =>
            {
                try
                {
                    model.Title = Resources.Export;
                    model.Message = Resources.ExportTabViewModel_SaveExport_Message;
                    model.AddErrorMessage<Exception>(Resources.ExportTabViewModel_SaveExport_Error);

                    var json = JsonSerializer.Serialize(state);

                    // CreateText replaces any existing file at the path.
                    using var stream = File.CreateText(lastSaveFilePath);
                    await stream.WriteAsync(json);
                }
                catch (Exception ex)
                {
                    Log.Error($"Save export draft failed unexpectedly. {ex}");
                    success = false;
                }
            }, UserInteractionTelemetryResources.SavingExportStateToFile);

            if (!success)
            {
                viewService.ShowMessageBoxWithTelemetry(
                    this,
                    Resources.SaveDraftFailed,
                    Resources.Export,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error,
                    UserInteractionTelemetryResources.FailedToSaveDraft);
            }

        }

        /// <summary>
        /// Runs for every timeline property change. When a marker drag ends with exactly one
        /// non-snapshot request displayed, the markers are clamped to the timeline limits and
        /// ordered. The result is then clamped to the request's extended range and written back as
        /// its new Start and End.
        /// </summary>
        private void TimelineViewModelOnPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            var selectedRequests = GetSelectedRequestsDisplayedInPreviewStream();
            var timelineViewModel = playbackModule.TimelineViewModel;

            if (e.PropertyName == nameof(ITimelineViewModel.IsScrubbingMarker) &&
                !timelineViewModel.IsScrubbingMarker &&
                selectedRequests.Count() == 1)
            {
                if (selectedRequests.Any(r => r.IsSnapshot))
                {
                    return;
                }

                var request = selectedRequests.FirstOrDefault();
                
                // Markers at 10:04 and 10:01 with an extended range of 10:02 to 10:06 give a Start
                // of 10:02 and an End of 10:04.
                timelineViewModel.FirstMarkerPosition = ExportHelper.Clamped(
                    timelineViewModel.FirstMarkerPosition!.Value,
                    timelineViewModel.LimitStart!.Value,
                    timelineViewModel.LimitEnd!.Value);
                
                timelineViewModel.SecondMarkerPosition = ExportHelper.Clamped(
                    timelineViewModel.SecondMarkerPosition!.Value, 
                    timelineViewModel.LimitStart.Value, 
                    timelineViewModel.LimitEnd.Value);

                var start = ExportHelper.MinOf(
                    timelineViewModel.SecondMarkerPosition.Value, 
                    timelineViewModel.FirstMarkerPosition.Value);
                
                var end = ExportHelper.MaxOf(
                    timelineViewModel.SecondMarkerPosition.Value, 
                    timelineViewModel.FirstMarkerPosition.Value);

                request.Start = ExportHelper.Clamped(start, request.ExtendedStart, request.ExtendedEnd!.Value);
                request.End = ExportHelper.Clamped(end, request.ExtendedStart, request.ExtendedEnd!.Value);
                request.EndDate = request.End!.Value;

                // A request that is no longer a valid recording after trimming is offered for
                // removal through the usual confirmation.
                if (!request.IsValidRecording)
                {
                    RemoveRecordings(request);
                }

                // The timeline selection is rebuilt from the trimmed values.
                SetTimelineSelection(selectedRequests);
            }

            // Raised for any timeline change, since trimming changes the summed duration.
            OnPropertyChanged(nameof(ExportSummary));
        }

        private void SetTimelineSelection(IEnumerable<ExportRequestModel> selectedRequests)
        {
            // Replaces all selections with one per request, using each request's Start and End,
            // which must not be null.
            playbackModule.TimelineViewModel.ClearSelections();

            foreach (var selectedRequest in selectedRequests)
            {
                playbackModule.TimelineViewModel.AddSelection(
                    selectedRequest.Camera,
                    selectedRequest.EventType,
                    selectedRequest.Start,
                    selectedRequest.End!.Value);
            }

            // Redrawing is queued on the UI thread after the selections change.
            dispatcherService.BeginDispatchOnUIThread(playbackModule.TimelineViewModel.InvalidateVisual);
        }

        private void OnRecordingsChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            // Refreshes the derived state first, then moves the redaction-flag handler from
            // removed requests to added ones.
            RefreshProperties();

            if (e.OldItems != null)
            {
                UnsubscribeOnRecordingsChanged(e.OldItems.Cast<ExportRequestModel>());
            }

            if (e.NewItems != null)
            {
                SubscribeOnRecordingsChanged(e.NewItems.Cast<ExportRequestModel>());
            }
        }

        private void OnSelectedRecordingsChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            // Handlers move from deselected items to newly selected ones before the preview
            // rebuild is requested.
            if (e.OldItems != null)
            {
                UnsubscribeOnSelectedRecordingsChanged(e.OldItems.Cast<ExportRequestModel>());
            }

            if (e.NewItems != null)
            {
                SubscribeOnSelectedRecordingsChanged(e.NewItems.Cast<ExportRequestModel>());
            }

            updatePreviewStreamBatchHelper.AddRequest();
        }

        private void SubscribeOnRecordingsChanged(IEnumerable<ExportRequestModel> exportRequestModels)
        {
            foreach (var exportRequestModel in exportRequestModels)
            {
                // Each request's redaction flag feeds IsAnyVideoRedacted.
                exportRequestModel.VideoRedactionConfiguration.PropertyChanged += OnItemsPropertyChanged;
            }
        }

        private void UnsubscribeOnRecordingsChanged(IEnumerable<ExportRequestModel> exportRequestModels)
        {
            foreach (var exportRequestModel in exportRequestModels)
            {
                exportRequestModel.VideoRedactionConfiguration.PropertyChanged -= OnItemsPropertyChanged;
            }
        }

        private void SubscribeOnSelectedRecordingsChanged(IEnumerable<object> exportRequestModels)
        {
            // Selected items get three handlers: item properties, redaction configuration
            // properties and redaction changes. The items are copied to a list before the loop.
            foreach (var exportRequestModel in exportRequestModels.Cast<ExportRequestModel>().ToList())
            {
                exportRequestModel.PropertyChanged += OnSelectedItemsPropertyChanged;
                exportRequestModel.VideoRedactionConfiguration.PropertyChanged +=
                    OnSelectedVideoRedactionConfigurationPropertyChanged;

                exportRequestModel.VideoRedactionConfiguration.VideoRedactionChanged +=
                    OnSelectedVideoRedactionChanged;
            }
        }

        private void UnsubscribeOnSelectedRecordingsChanged(IEnumerable<object> exportRequestModels)
        {
            foreach (var exportRequestModel in exportRequestModels.Cast<ExportRequestModel>().ToList())
            {
                exportRequestModel.PropertyChanged -= OnSelectedItemsPropertyChanged;
                exportRequestModel.VideoRedactionConfiguration.PropertyChanged -=
                    OnSelectedVideoRedactionConfigurationPropertyChanged;
                exportRequestModel.VideoRedactionConfiguration.VideoRedactionChanged -=
                    OnSelectedVideoRedactionChanged;
            }
        }

        private void OnSelectedVideoRedactionChanged(object? sender, EventArgs e)
        {
            // Bounding boxes are reapplied only while the tab is shown; OnNavigatedTo reapplies
            // them on return.
            if (IsNavigatedTo)
            {
                RefreshRedactionController();
            }
        }

        private void OnSelectedVideoRedactionConfigurationPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // A change in redaction status alters which selected requests are displayed, so the
            // preview is rebuilt as well.
            if (e.PropertyName == nameof(VideoRedactionConfiguration.IsVideoRedacted))
            {
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsVideoRedacted)));
                updatePreviewStreamBatchHelper.AddRequest();
            }
        }

        private void OnItemsPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Only the redaction flag of any request matters here.
            if (e.PropertyName != nameof(VideoRedactionConfiguration.IsVideoRedacted))
            {
                return;
            }

            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsAnyVideoRedacted)));
        }

        private void OnSelectedItemsPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Only quality, audio and overlay changes trigger a rebuild, since UpdatePreviewStream
            // feeds exactly these into the new stream.
            if (e.PropertyName is not (nameof(ExportRequestModel.QualityLevel) or nameof(ExportRequestModel.IsAudioEnabled) or nameof(ExportRequestModel.ShowOverlay)))
            {
                return;
            }

            updatePreviewStreamBatchHelper.AddRequest();
        }

        private void OnPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // A new preferred quality is pushed to every request.
            if (e.PropertyName == nameof(IRecordingUserSettings.PreferredQuality))
            {
                foreach (var request in Requests)
                {
                    request.UpdateQuality(RecordingUserSettings.PreferredQuality);
                }
            }

            // A container format change can show or hide the MP4 audio warning.
            if (e.PropertyName == nameof(IRecordingUserSettings.MediaContainerFormat))
            {
                UpdateMp4AudioWarningVisibility();
            }

        }

        private void UpdateMp4AudioWarningVisibility()
        {
            // With MP4 chosen, the warning shows when any request has audio enabled and a track
            // whose encoding is not AAC. Requests without a track never trigger it.
            if (RecordingUserSettings.MediaContainerFormat == MediaContainerFormat.MP4)
            {
                ShowMp4AudioWarning = Requests.Any(r =>
                                r.AudioTrackDto is { Encoding: not AudioEncodingDto.Aac } && r.IsAudioEnabled);
            }
            else
            {
                ShowMp4AudioWarning = false;
            }
        }

        /// <summary>
        /// Adapts the event handler signature for FlushPerformed and for the direct call in
        /// OnTabAdded.
        /// </summary>
        private void RefreshProperties(object? sender, EventArgs e)
        {
            RefreshProperties();
        }
    }
}
