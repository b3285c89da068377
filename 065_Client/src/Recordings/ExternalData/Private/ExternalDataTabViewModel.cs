/*
 * Drives the external data tab. The user picks a time range, a source type, sources, search
 * options and free text, then either runs a one-off search across all connected servers or
 * switches to live mode to follow incoming data. A search cancels any earlier one, loads the
 * column set and a per-server result count, and streams results through a batcher into
 * SearchExternalDataResults and timeline markers. Live mode instead listens to
 * LiveExternalDataResults and keeps a filtered copy and markers in step with a predicate built
 * from the selected sources and search text. Search option configs are loaded per server when the
 * tab loads, cached in a guarded dictionary, and used with the data sources cache to rebuild the
 * source type, source and option lists; results can also be exported or opened in their view.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core;
using Telvonex.Core.Logging;
using Telvonex.Core.Logging.Private;
using Telvonex.Core.Text;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Telemetry;
using Telvonex.UI.UIDispatcher;
using CA.Core.Collections;
using CA.Core.Extensions.System;
using CA.Core.FileSystem;
using CA.Core.Localization;
using CA.Core.Remoting;
using CA.Core.Telemetering;
using Client.Application.Hotkey;
using Client.Application.Help;
using Client.Application.Settings;
using Client.Common;
using Client.Common.Cache.ExternalData;
using Client.Common.Cache.ExternalData.Data;
using Client.Common.Cache.Permission;
using Client.Common.Cache.Views;
using Client.Common.Telemetering;
using Client.Common.UI.Controls.MultiSelectComboBox;
using Client.Common.UI.Controls.TimeLine;
using Client.Common.UI.Customization;
using Client.Common.UI.UIHelpers;
using Client.Properties;
using Client.Recordings.ExternalData.Private.FieldValue;
using Client.Recordings.ExternalData.Private.SearchOption;
using Client.Recordings.ExternalData.Private.TimeSetting;
using Client.Tabs.Settings;
using Client.Themes;
using Client.Themes.Svg;
using Client.Views.Data;
using Client.Views.Tab;
using Client.Views.Tab.Hotkey;
using Client.Views.Tab.Navigation;
using Client.Views.Tab.Playback;
using Telvonex.UI.Controls.Progress;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.VideoSourceHandling.ExternalData;
using WindowsClientApi.VideoSourceHandling.ExternalData.SearchOptions;
using WindowsClientApi.VideoSourceHandling.ExternalData.SearchOptions.Dtos;

namespace Client.Recordings.ExternalData.Private
{
    /// <summary>
    /// Most state lives in properties read and written through the base class Get and Set helpers.
    /// Several setters then rebuild dependent lists, so assigning one property here can cascade
    /// into repopulating sources, search options or the live filter.
    /// </summary>
    internal sealed class ExternalDataTabViewModel : NavigationTabViewModelBase, IExternalDataTabViewModel
    {
        /// <summary>
        /// SourceId given to the synthetic removed-sources entry. In
        /// ConvertToExternalDataSearchCriteriaDto an item with this id passes the server check for
        /// every server, so it is sent with each server's criteria.
        /// </summary>
        private const int RemovedDataSources = 0;
        /// <summary>
        /// 100 ms expressed in ticks, which is 1,000,000. A new marker within this distance of an
        /// existing icon is not added. For example, markers at 12:00:00.000 and 12:00:00.080 differ
        /// by 800,000 ticks, so only the first is shown.
        /// </summary>
        private static readonly long TimeTolerance = TimeSpan.FromMilliseconds(100).Ticks;
        /// <summary>
        /// Column budget used by ShowInfoIconIfColumnsIsAboveTen. One column is taken off when more
        /// than one server is present, which gives 7.
        /// </summary>
        private static readonly int MaxColumnsForPdfReport = 8;
        private readonly IServerInformationService serverInformationService;
        private readonly Func<ExternalDataTabViewModel, CustomTimeSetting> customTimeSettingProvider;
        private readonly IDispatcherService dispatcherService;
        private readonly IViewService viewService;
        private readonly IViewCacheService viewCacheService;
        private readonly IJumpToViewService jumpToViewService;
        private readonly IExternalDataFacade externalDataFacade;
        private readonly IExternalDataTimelineModule externalDataTimelineModule;
        private readonly IProgressService progressService;
        private readonly IExternalDataExporter externalDataExporter;
        private readonly IThemeImageCache themeImageCache;
        private readonly IExternalDataImageBatchService externalDataImageBatchService;
        private readonly IExternalDataSourcesCacheService externalDataSourcesCacheService;

        /// <summary>
        /// Every search started through SearchAsync(configuration) runs through this throttler
        /// together with the current search token; it is created with 1.
        /// </summary>
        private readonly TaskThrottler taskThrottler = new TaskThrottler(1);

        /// <summary>
        /// Collects DTOs from the remote result callback and hands them in batches to
        /// AddBatchAsync, which the constructor wires as BatchFunc. Cancel drops queued items, and
        /// BatchAllRemainingAsync flushes the rest at the end of a search.
        /// </summary>
        private readonly BatchHelper<ExternalDataSearchResultDto> addBatcher = new BatchHelper<ExternalDataSearchResultDto>();
        
        /// <summary>
        /// Search option configs per server. LoadServerSearchOptionConfigsAsync writes one entry
        /// per server, and GetCachedSearchOptionConfigs reads them flattened across all servers.
        /// All access goes through the Guard's Read and Write callbacks.
        /// </summary>
        private readonly Guard<Dictionary<ServerId, IReadOnlyList<ExternalDataSearchOptionConfigDto>>> serverSearchOptionConfigs = new Guard<Dictionary<ServerId, IReadOnlyList<ExternalDataSearchOptionConfigDto>>>();

        private readonly IExternalDataSearchOptionFacade externalDataSearchOptionFacade;
        private readonly ILocalizationService localizationService;
        /// <summary>
        /// Created in OnLoadedAsync and cancelled, disposed and nulled in OnUnloaded. While it is
        /// null or cancelled, GetAllSearchOptionConfigsAsync returns an empty list without calling
        /// the server.
        /// </summary>
        private CancellationTokenSource searchOptionsCts;
        /// <summary>
        /// Token source of the current search. Cancel sets it to null, and AddBatchAsync stops
        /// adding results when it is null or cancelled, so late batches from a finished or
        /// cancelled search are discarded.
        /// </summary>
        private CancellationTokenSource searchCancellationTokenSource;
        /// <summary>
        /// Sum of the per-server counts, set only when some server reports its limit reached.
        /// ResultCountString shows it next to the number of loaded results.
        /// </summary>
        private long totalSearchCount;

        /// <summary>
        /// Stores the services, then sets up the commands and the empty collections that later
        /// searches, live updates and population methods fill or replace.
        /// </summary>
        public ExternalDataTabViewModel(ICameraNavigationGroupPlugin cameraNavigationGroupPlugin,
                                        IViewNavigationGroupPlugin viewNavigationGroupPlugin,
                                        IServerInformationService serverInformationService,
                                        IAggregatedTimelineViewModel aggregatedTimelineViewModel,
                                        IUserPermissionsCacheService permissionsCacheService,
                                        IViewModelService viewModelService,
                                        Func<ExternalDataTabViewModel, CustomTimeSetting> customTimeSettingProvider,
                                        IDispatcherService dispatcherService,
                                        IViewService viewService,
                                        INavigationHotkeyService navigationHotkeyService,
                                        INavigationViewModel navigationViewModel,
                                        IGeneralUserSettings generalUserSettings,
                                        IBreadcrumbBarViewModel breadcrumbBarViewModel,
                                        IJumpToViewService jumpToViewService,
                                        IExternalDataFacade externalDataFacade,
                                        IExternalDataTimelineModule externalDataTimelineModule,
                                        IProgressService progressService,
                                        IExternalDataExporter externalDataExporter,
                                        IViewCacheService viewCacheService,
                                        ITelemetryConfigurationService telemetryConfigurationService,
                                        IThemeImageCache themeImageCache,
                                        ILiveExternalDataConcurrentObservableCollection liveExternalDataConcurrentObservableCollection,
                                        IExternalDataImageBatchService externalDataImageBatchService,
                                        IExternalDataSourcesCacheService externalDataSourcesCacheService,
                                        IExternalDataSearchOptionFacade externalDataSearchOptionFacade,
                                        ILocalizationService localizationService,
                                        ICustomizationClientSettings clientSettings)
            : base(navigationHotkeyService, aggregatedTimelineViewModel, dispatcherService, permissionsCacheService, viewModelService, breadcrumbBarViewModel, generalUserSettings, navigationViewModel,
                   telemetryConfigurationService, clientSettings)
        {
            this.serverInformationService = serverInformationService;
            this.customTimeSettingProvider = customTimeSettingProvider;
            this.dispatcherService = dispatcherService;
            this.viewService = viewService;
            this.viewCacheService = viewCacheService;
            this.themeImageCache = themeImageCache;
            this.externalDataImageBatchService = externalDataImageBatchService;
            this.externalDataSourcesCacheService = externalDataSourcesCacheService;
            this.externalDataSearchOptionFacade = externalDataSearchOptionFacade;
            this.localizationService = localizationService;
            this.jumpToViewService = jumpToViewService;
            this.externalDataFacade = externalDataFacade;
            this.externalDataTimelineModule = externalDataTimelineModule;
            this.progressService = progressService;
            this.externalDataExporter = externalDataExporter;

            // The batcher is connected before any search can queue results into it.
            addBatcher.BatchFunc = AddBatchAsync;
            SearchExternalDataResults = new ExternalDataResultList();
            LiveExternalDataResults = liveExternalDataConcurrentObservableCollection;
            IconTemplateKey = IconKeys.ExternalDataIconTemplate;
            IsPlaybackMode = true;
            IsMoreThanTenColumns = false;

            // Playback navigation starts disabled; IsLiveModeEnabled switches it on together with
            // live mode.
            NavigationConfiguration.IsViewNavigationEnabled = true;
            NavigationConfiguration.IsHotspotNavigationEnabled = false;
            NavigationConfiguration.IsPlaybackNavigationEnabled = false;
            
            // Searching needs a chosen time setting that is not live and at least one selected
            // source. Live mode shows the live collection and never runs this search.
            SearchAsyncCommand = new RelayCommandAsync(SearchAsync, () => SelectedTimeSetting != null
                                                                         && SelectedTimeSetting is not LiveTimeSetting
                                                                         && SelectedDataSources.Any());
            // Cancel is enabled only while IsSearching is true.
            CancelCommand = new RelayCommand(Cancel, () => IsSearching);
            GoToCommand = new RelayCommand(GoToSelectedResult);
            ImageLoadedCommand = new RelayCommand(ImageFieldValueLoaded);
            ImageUnloadedCommand = new RelayCommand(ImageFieldValueUnloaded);
            ExportCommand = new RelayCommandAsync(ExportAsync, CanExport);
            SearchOptionsPopupKeyDownCommand = new RelayCommand(OnSearchOptionsPopupKeyDown);

            SetNavigationPlugins(viewNavigationGroupPlugin, cameraNavigationGroupPlugin);
            
            DataSourceTypes = new ConcurrentObservableCollection<ExternalDataSourceTypeModel>();
            ExternalDataSources = new List<IMultiSelectComboBoxItemModel>();
            SelectedDataSources = new List<IMultiSelectComboBoxItemModel>();
            SearchOptions = new ConcurrentObservableCollection<SearchOptionViewModelBase>();
            FilteredLiveExternalDataResults = new List<ExternalDataResultModel>();
            
            SearchResultViewColumnsInCorrectOrder = new ConcurrentObservableCollection<ColumnDescriptor>();
            LiveViewColumnsInCorrectOrder = new ConcurrentObservableCollection<ColumnDescriptor>();
        }

        /// <summary>
        /// Live results that pass LiveFilter, kept in arrival order. In live mode, export, the
        /// export check and the live count text read this list rather than the full live
        /// collection.
        /// </summary>
        private List<ExternalDataResultModel> FilteredLiveExternalDataResults { get; }

        public IConcurrentObservableCollection<ITimeSetting> TimeSettings { get; } = new ConcurrentObservableCollection<ITimeSetting>();

        public override TabIdentifier Identifier => TabIdentifier.ExternalData;

        public override string TelemetryName => UserInteractionTelemetryResources.ExternalData;

        public override string AutomationId => "external_data";

        public override string HelpTopic => "data-search";

        public string Name => Resources.NewTabItem_ExternalDataSearch;

        /// <summary>
        /// Regex.Unescape turns escape sequences stored in the resource text, such as \n, into the
        /// real characters shown in the tooltip.
        /// </summary>
        public string LimitedSearchResultTooltip => Regex.Unescape(Resources.ExternalData_LimitedSearchResult_Tooltip);
        
        /// <summary>
        /// Picking a custom time setting opens a date range dialog. Its outcome decides whether the
        /// new range is stored or the earlier choice comes back.
        /// </summary>
        public ITimeSetting SelectedTimeSetting
        {
            get => Get<ITimeSetting>();
            set
            {
                if (value is CustomTimeSetting customTimeSetting)
                {
                    // On confirmation, live mode is turned off before the clone is stored.
                    if (customTimeSetting.OpenDateTimeRangePickerDialog())
                    {
                        IsLiveModeEnabled = false;
                        Set<object>(customTimeSetting.Clone()); // This should trigger the view to update the combobox display text
                    }
                    else
                    {
                        // The dialog was cancelled, so the current setting is captured before
                        // anything changes and can be restored afterwards.
                        var previouslySelectedTimeSetting = SelectedTimeSetting;

                        // The following should only be done if not already is set to CustomTimeSetting, in order
                        // to avoid updating the timeline repeatedly when only times are selected and cancel is pressed.
                        // (can't use Equals because CustomTimeSetting does not override it)
                        if (previouslySelectedTimeSetting is not CustomTimeSetting)
                        {
                            // Live mode is set to match the previous setting and the custom item
                            // is stored. The previous setting is then reassigned later on the UI
                            // thread through the dispatcher, so the combobox ends on the earlier
                            // choice.
                            IsLiveModeEnabled = previouslySelectedTimeSetting is LiveTimeSetting;
                            Set(value);

                            dispatcherService.BeginDispatchOnUIThread(() =>
                            {
                                Set(previouslySelectedTimeSetting); // Reset selected time setting (DLP-567)
                            });
                        }
                    }
                }
                else
                {
                    // The value is stored before IsLiveModeEnabled changes because switching into
                    // live mode sends telemetry that reads SelectedTimeSetting.
                    Set(value);
                    IsLiveModeEnabled = value is LiveTimeSetting;
                }
            }
        }

        public ExternalDataResultList SearchExternalDataResults { get; set; }

        public ILiveExternalDataConcurrentObservableCollection LiveExternalDataResults { get; set; }

        public ExternalDataResultModel SelectedResult
        {
            get => Get<ExternalDataResultModel>();
            set => Set(value);
        }
        
        public bool IsFilterPopupShowing
        {
            get => Get<bool>();
            set
            {
                // Closing the popup recomputes SearchOptionsChanged from the current source
                // selection and option texts.
                Set(value);
                if (!value)
                {
                    SetSearchOptionsChanged();
                }
            }
        }

        public bool SearchOptionsChanged
        {
            get => Get<bool>();
            set => Set(value);
        }

        public string SearchText {
            get => Get<string>();
            set 
            {
                // In live mode each change rebuilds the live filter, markers, filtered list and
                // count text. Outside live mode the text is used only when a search is started.
                Set(value);
                ValidateAndApplyLiveFilter();
            }
        }

        public IConcurrentObservableCollection<ExternalDataSourceTypeModel> DataSourceTypes { get; set; }

        public ExternalDataSourceTypeModel SelectedSourceType {
            get => Get<ExternalDataSourceTypeModel>();
            set 
            {
                // The previous type name is read before Set so that a reselection of the same name
                // can be recognised. The same name keeps the chosen sources and search options,
                // while a different type resets them. A null value stops after being stored.
                var previousSelectedSourceTypeName = GetSelectedSourceTypeName();
                Set(value);
                if (value == null)
                {
                    return;
                }

                var retainPreviousSelection = previousSelectedSourceTypeName == value.Name;
                PopulateExternalDataSources(retainPreviousSelection);
                PopulateSearchOptions(retainPreviousSelection);
                SetSearchOptionsChanged();
            } 
        }

        public string SourceName 
        { 
            get => Get<string>(); 
            set => Set(value); 
        }

        public IList<IMultiSelectComboBoxItemModel> ExternalDataSources
        {
            get => Get<IList<IMultiSelectComboBoxItemModel>>();
            set => Set(value);
        }

        public IConcurrentObservableCollection<SearchOptionViewModelBase> SearchOptions { get; set; }

        public IList<IMultiSelectComboBoxItemModel> SelectedDataSources 
        { 
            get => Get<IList<IMultiSelectComboBoxItemModel>>();
            set
            {
                // In live mode a change reapplies the filter, which reads this list every time it
                // runs.
                Set(value);
                ValidateAndApplyLiveFilter();
            }
        }
        
        public IConcurrentObservableCollection<ColumnDescriptor> SearchResultViewColumnsInCorrectOrder
        {
            get => Get<IConcurrentObservableCollection<ColumnDescriptor>>();
            set => Set(value);
        }

        public IConcurrentObservableCollection<ColumnDescriptor> LiveViewColumnsInCorrectOrder
        {
            get => Get<IConcurrentObservableCollection<ColumnDescriptor>>();
            set => Set(value);
        }

        /// <summary>
        /// A toggle cancels any search and clears all results. Turning live mode on builds the live
        /// filter, starts listening to the live collection and sends telemetry; turning it off
        /// stops listening and returns to playback mode.
        /// </summary>
        public bool IsLiveModeEnabled
        {
            get => Get<bool>();
            set
            {
                var previousValue = IsLiveModeEnabled;
                if (previousValue != value)
                {
                    CancelAndClear();

                    if (value)
                    {
                        SetExternalDataLiveFilter();
                        LiveExternalDataResults.CollectionChanged += LiveExternalDataResultsOnCollectionChanged;
                        SendTelemetry();
                    }
                    else
                    {
                        LiveExternalDataResults.CollectionChanged -= LiveExternalDataResultsOnCollectionChanged;
                        IsPlaybackMode = true;
                    }
                }

                // Set happens before PopulateSearchOptions because that method clears the options
                // whenever IsLiveModeEnabled reads true.
                Set(value);
                NavigationConfiguration.IsPlaybackNavigationEnabled = value;

                // Assigning the same value keeps the current search options. A real toggle
                // rebuilds them, so leaving live mode restores the component's options from the
                // cache.
                var retainPreviousSelection = previousValue == value;
                PopulateSearchOptions(retainPreviousSelection);
                SetSearchOptionsChanged();
            }
        }

        public Predicate<object> LiveFilter
        {
            get => Get<Predicate<object>>();
            set => Set(value);
        }

        public IAsyncCommand SearchAsyncCommand { get; }

        public ICommand CancelCommand { get; }

        public ICommand GoToCommand { get; }

        public ICommand ExportCommand { get; }

        public ICommand ImageLoadedCommand { get; }

        public ICommand ImageUnloadedCommand { get; }

        public ICommand SearchOptionsPopupKeyDownCommand { get; }

        public string ResultCountString
        {
            get
            {
                // The count is taken from the result list on every read. When the limit was
                // reached, both the loaded count and totalSearchCount are passed to the format.
                var searchResultCount = SearchExternalDataResults?.Count() ?? 0;
                return IsSearchLimitReached
                    ? string.Format(CultureInfo.InvariantCulture, Resources.ExternalData_SearchResultCountWithTotal, searchResultCount, totalSearchCount)
                    : string.Format(CultureInfo.InvariantCulture, Resources.ExternalData_SearchResultCount, searchResultCount);
            }
        }

        public string LiveResultCountString
        {
            get => Get<string>();
            set => Set(value);
        }

        public bool IsSearching
        {
            get => Get<bool>();
            private set
            {
                Set(value);
                // update text when searching is done/cancelled
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ResultCountString)));
            }
        }

        public bool IsMoreThanTenColumns
        {
            get => Get<bool>();
            private set => Set(value);
        }
        
        public bool IsSearchLimitReached
        {
            get => Get<bool>();
            private set
            {
                Set(value);
                // update text when search is done/cancelled
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ResultCountString)));
            }
        }
        
        public bool IsDynamicColumnsAdded
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool IsExportDataReportExecuted
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public override void OnLoaded()
        {
            // Registers the timeline module and the data source listener, then fills the time
            // settings, which selects the last 24 hours as the default.
            base.OnLoaded();
            LiveExternalDataResults.SubscribeServerEvents();
            AggregatedTimelineViewModel.TimelineViewModel.RegisterModule(externalDataTimelineModule);
            externalDataSourcesCacheService.ExternalDataSourcesChanged += OnExternalDataSourcesChanged;
            PopulateTimeSettingItemCollection();
        }

        public override async Task OnLoadedAsync()
        {
            // The token source must exist before the configs load; otherwise
            // GetAllSearchOptionConfigsAsync returns an empty list for every server.
            searchOptionsCts = new CancellationTokenSource();
            await base.OnLoadedAsync();
            await LoadAllServerSearchOptionConfigsAsync(); // Load searchOptions
            // Source types are built only after the configs are cached, because each component
            // type comes from a cached config.
            PopulateDataSourceTypes();
        }

        public override void OnUnloaded()
        {
            // Cancelling stops any config load still in flight, and nulling the source makes later
            // loads return empty at once.
            searchOptionsCts?.Cancel();
            searchOptionsCts?.Dispose();
            searchOptionsCts = null;

            base.OnUnloaded();
            LiveExternalDataResults.UnsubscribeServerEvents();
            AggregatedTimelineViewModel.TimelineViewModel.UnregisterModule(externalDataTimelineModule);
            externalDataSourcesCacheService.ExternalDataSourcesChanged -= OnExternalDataSourcesChanged;
            // The live collection handler is detached here as well as in IsLiveModeEnabled, which
            // covers an unload while live mode is on.
            LiveExternalDataResults.CollectionChanged -= LiveExternalDataResultsOnCollectionChanged;
        }

        public void CancelAndClear()
        {
            // Cancel runs first, so AddBatchAsync finds no token and stops adding to the lists
            // that are about to be cleared.
            Cancel();
            ClearExternalData();
            IsSearching = false;
            IsSearchLimitReached = false;
            IsMoreThanTenColumns = false;
        }

        public async Task SearchAsync(ExternalDataConfiguration configuration)
        {
            // Awaits cancellation of the previous search's token, then replaces the token source.
            // The new search runs through the throttler with the fresh token.
            await (searchCancellationTokenSource?.CancelAsync() ?? Task.CompletedTask);
            searchCancellationTokenSource?.Dispose();
            searchCancellationTokenSource = new CancellationTokenSource();
            var ct = searchCancellationTokenSource.Token;
            await taskThrottler.Run(() => SearchInternalAsync(configuration, ct), ct);
        }

        public override bool OnTabRemoving(bool isForced = false)
        {
            // A forced removal, or one with no search running, goes straight to the base class.
            // Otherwise the user must confirm, and only OK lets the removal go ahead.
            if (isForced || !IsSearching)
            {
                return base.OnTabRemoving(isForced);
            }

            return viewService.ShowMessageBoxWithTelemetry(this, Resources.ExternalData_TabRemovingWarning, Name, MessageBoxButton.OKCancel, MessageBoxImage.Warning,
                                           UserInteractionTelemetryResources.ClosingTheTabWillCancelTheSearch) == MessageBoxResult.OK;
        }

        public override void OnTabRemoved()
        {
            base.OnTabRemoved();
            CancelAndClear();
        }

        protected override void OnHotKeyTriggered(object sender, HotkeyEventArgs e)
        {
            // Hotkeys are handled only while this tab is both active and navigated to; any other
            // hotkey is logged at trace level and dropped.
            if (!IsActive || !IsNavigatedTo)
            {
                Log.Trace(() => $"Hotkey '{e.Name}' ignored: IsActive={IsActive}, IsNavigatedTo={IsNavigatedTo}");
                return;
            }

            base.OnHotKeyTriggered(sender, e);
        }
        
        private void OnExternalDataSourcesChanged(object sender, ExternalDataSourcesEventArgs e)
        {
            // A change in the data sources cache rebuilds the source types. That keeps the current
            // type by name and repopulates the source list.
            PopulateDataSourceTypes();
        }

        private void ImageFieldValueLoaded(object value)
        {
            // The command parameter is expected to be an ExternalDataImageFieldValue. Loading and
            // unloading of each image field are reported to the image batch service.
            var imageFieldValue = (ExternalDataImageFieldValue)value;
            externalDataImageBatchService.ImageFieldValueLoaded(imageFieldValue);
        }

        private void ImageFieldValueUnloaded(object value)
        {
            var imageFieldValue = (ExternalDataImageFieldValue)value;
            externalDataImageBatchService.ImageFieldValueUnloaded(imageFieldValue);
        }

        private void OnSearchOptionsPopupKeyDown(object eventArgs)
        {
            var keyEventArgs = eventArgs as KeyEventArgs;

            // Enter closes the search options popup, which through IsFilterPopupShowing also
            // recomputes SearchOptionsChanged. Other keys and non-key arguments are ignored.
            if (keyEventArgs?.Key == Key.Enter)
            {
                IsFilterPopupShowing = false;
            }
        }

        private async Task ExportAsync()
        {
            Log.Info("ControlEvent - export data clicked");
            // Suggests a file name not yet used in the last export folder, falling back to the
            // bare default name when no unique name is returned.
            var validUniqueFileName = FileUtilities.TryGetUniqueFileName(Path.Combine(GeneralUserSettings.ExportExternalDataPath, Resources.ExternalDataExportDefaultName)) 
                                      ?? Resources.ExternalDataExportDefaultName;
            // AddExtension is off, so the chosen name is used as typed. The filter offers text,
            // PDF and all files, with txt as the default extension.
            var saveSettings = new SaveFileDialogSettings
            {
                InitialDirectory = GeneralUserSettings.ExportExternalDataPath,
                FileName = Path.GetFileName(validUniqueFileName),
                DefaultExt = "txt",
                Filter = Txt.I($"{Resources.FileFilter_TextFiles} |*.txt|{Resources.FileFilter_PdfFiles} |*.pdf| {Resources.FileFilter_All_Files} |*.*"),
                RestoreDirectory = true,
                ValidateNames = true,
                AddExtension = false
            };

            if (viewService.ShowSaveFileDialog(this, saveSettings) == true)
            {
                // The folder is remembered before the export starts, so the next dialog opens
                // there even if the export fails.
                GeneralUserSettings.ExportExternalDataPath = Path.GetDirectoryName(saveSettings.FileName);
                await StartExportExternalDataTaskAsync(saveSettings.FileName);
            }
        }

        private async Task StartExportExternalDataTaskAsync(string filePath)
        {
            try
            {
                // Stays true for the whole export, including the progress dialog, and is reset in
                // finally whatever the outcome.
                IsExportDataReportExecuted = true;
                var success = await progressService.ShowProgressWithTelemetryAsync(this, async (model, ct) =>
                {
                    model.Title = Resources.Export;
                    model.Message = Resources.ExportingExternalData;
                    model.AddErrorMessage<Exception>(Resources.ExportingExternalData_Failed);

                    try
                    {

                        // Live mode exports the filtered live results newest first with the live
                        // column set. Search mode exports all search results oldest first with the
                        // search column set.
                        if (IsLiveModeEnabled)
                        {
                            await externalDataExporter.ExportDataListAsync(filePath, LiveViewColumnsInCorrectOrder.ToReadOnly(),
                                                                           FilteredLiveExternalDataResults.OrderByDescending(r => r.OccurrenceTimeUtc).ToList(), ct);
                        }
                        else
                        {
                            await externalDataExporter.ExportDataListAsync(filePath, SearchResultViewColumnsInCorrectOrder.ToReadOnly(),
                                                                           SearchExternalDataResults.OrderBy(r => r.OccurrenceTimeUtc).ToList(), ct);
                        }

                        return true;

                    }
                    catch (OperationCanceledException)
                    {
                        // A cancelled export returns false, so no open-folder prompt follows.
                        Log.Debug("Cancelled export of report.");
                        return false;
                    }
                }, UserInteractionTelemetryResources.ExportingExternalDataToFile);

                if (success)
                {
                    // Only a completed export offers to open the folder, owned by the tab's window
                    // or by the main window when the view has no owner.
                    var owner = View?.FindOwner() ?? System.Windows.Application.Current.MainWindow;
                    externalDataExporter.AskOpenExportFolder(owner, filePath);
                }
            }
            finally
            {
                IsExportDataReportExecuted = false;
            }
        }

        private void Cancel()
        {
            // Cancels, disposes and nulls the token source in that order; the null is what
            // AddBatchAsync checks. The batcher and the image batch service are cancelled too, so
            // queued results and pending image work stop.
            Log.Info("ControlEvent - Search cancelled");
            searchCancellationTokenSource?.Cancel();
            searchCancellationTokenSource?.Dispose();
            searchCancellationTokenSource = null;
            addBatcher.Cancel();
            externalDataImageBatchService.Cancel();
        }

        private void ClearExternalData()
        {
            // Clears search results, timeline icons and the live collection together, whichever
            // mode is active.
            SearchExternalDataResults.Clear();
            externalDataTimelineModule.Icons.Clear();
            LiveExternalDataResults.Clear();
        }

        private async Task SearchAsync()
        {
            SelectedResult = null;
            // Builds the query text from each option's text followed by the free text in
            // parentheses, joined with spaces, with null entries dropped. For option texts "A" and
            // null and free text "foo", the result is "A (foo)"; blank free text adds nothing.
            var extraSearchText = string.IsNullOrWhiteSpace(SearchText) ? null : $"({SearchText})";
            var fullSearchText = string.Join(" ", SearchOptions.Select(so => so.SearchText).Append(extraSearchText).Where(st => st != null));
            // Start and end are read from the time setting at the moment of the click, and the
            // selected sources are cast to ExternalDataSourceItemModel.
            var configuration = new ExternalDataConfiguration(SelectedTimeSetting.StartUtc,
                                                              SelectedTimeSetting.EndUtc,
                                                              fullSearchText,
                                                              SelectedDataSources.Convert(ds => (ExternalDataSourceItemModel)ds));

            Log.Info("ControlEvent - Data Search {0}", configuration);
            await SearchAsync(configuration);
            // Telemetry is sent once SearchAsync returns, after the search has finished or been
            // cancelled.
            SendTelemetry();
        }

        private void SendTelemetry()
        {
            // Reads SelectedTimeSetting, so a time setting must already be selected; this is also
            // called when live mode is switched on.
            Telemetry.Event(TelemetryCategory.ControlEvent, "TimePeriodSearched", new TelemetryProperties
            {
                { TelemetryProperty.Start, SelectedTimeSetting.StartUtc.ToString(CultureInfo.InvariantCulture) },
                { TelemetryProperty.End, SelectedTimeSetting.EndUtc.ToString(CultureInfo.InvariantCulture) },
                { TelemetryProperty.SelectedTimeOption, SelectedTimeSetting.TelemetryName }
            });

        }

        private void GoToSelectedResult()
        {
            // Without a selection nothing happens. Otherwise the timeline moves to the result's
            // time before the result's view is opened.
            if (SelectedResult == null) { return; }

            Log.Info("ControlEvent - Go to result");
            AggregatedTimelineViewModel.GoToPosition(SelectedResult.OccurrenceTimeUtc); // Move timeline
            NavigateToEventView(SelectedResult.ViewId);
        }

        /// <summary>
        /// Runs one search: reset state, fetch columns, stream results, read counts, then flush the
        /// batcher.
        /// </summary>
        private async Task SearchInternalAsync(ExternalDataConfiguration configuration, CancellationToken ct)
        {
            try
            {
                // Results still queued by a previous search are dropped before this one starts.
                addBatcher.Cancel();
                ClearExternalData();
                // Setting IsSearching to true enables the Cancel command and refreshes the count
                // text.
                IsSearching = true;
                IsMoreThanTenColumns = false;
                IsSearchLimitReached = false;
                totalSearchCount = 0;
                IsDynamicColumnsAdded = false;
                // Called for each DTO the server streams. After cancellation,
                // ThrowIfCancellationRequested throws and the empty catch swallows it, so the
                // callback stops queueing instead of failing inside the remote call.
                var partialResult = new RemoteResults<ExternalDataSearchResultDto>(dto =>
                                                                                   {
                                                                                       try
                                                                                       {
                                                                                           ct.ThrowIfCancellationRequested();
                                                                                           addBatcher.AddRequest(dto);
                                                                                       }
                                                                                       catch (OperationCanceledException)
                                                                                       {

                                                                                       }
                                                                                   });

                ct.ThrowIfCancellationRequested();
                var searchCriteriaDtos = GetExternalDataSearchCriteriaDtos(configuration);
                // The count request starts without being awaited, so it runs alongside the columns
                // request and the search. It is awaited only after the search returns.
                var countTask = GetExternalDataCountInternalAsync(searchCriteriaDtos, ct);
                ct.ThrowIfCancellationRequested();
                // Columns are added before any result arrives, so the list already has its dynamic
                // columns when the first batch is shown.
                var columns = await GetExternalDataColumnsInternalAsync(searchCriteriaDtos, ct);
                SearchExternalDataResults.AddColumns(columns);
                IsDynamicColumnsAdded = true;

                ct.ThrowIfCancellationRequested();
                await externalDataFacade.SearchExternalDataAsync(searchCriteriaDtos, partialResult, ct);

                var countResult = await countTask;
                // If any server hit its limit, the total of every server's count is shown. For
                // example, counts of 500 (limited) and 120 give 620.
                if (countResult.Any(result => result.IsLimitReached))
                {
                    totalSearchCount = countResult.Sum(result => result.Count);
                    IsSearchLimitReached = true;
                }

                ct.ThrowIfCancellationRequested();
                // Flushes results still queued after the search call has returned; this is skipped
                // when the search was cancelled.
                await addBatcher.BatchAllRemainingAsync();

                // The column warning is checked only after all results are in.
                ShowInfoIconIfColumnsIsAboveTen();
            }
            catch (CommunicationException exception)
            {
                // A communication failure ends the search with a warning; results already added
                // stay in the list.
                Log.Warn("Failed to perform search: {0}", exception);
            }
            catch (OperationCanceledException)
            {
                Log.Debug("Search cancelled");
            }
            finally
            {
                // Runs on every path, so Cancel is disabled and the count text refreshed even
                // after a failure or cancellation.
                IsSearching = false;
            }
        }

        private List<ExternalDataSearchCriteriaDto> GetExternalDataSearchCriteriaDtos(ExternalDataConfiguration configuration)
        {
            // Builds one criteria object per connected server. Servers for which
            // ConvertToExternalDataSearchCriteriaDto returns null are left out, because none of
            // the selected sources belongs to them.
            return serverInformationService.GetAllServerInformation()
                                           .Where(s => serverInformationService.IsConnected(s.ServerId))
                                           .Select(s => ConvertToExternalDataSearchCriteriaDto(s, configuration))
                                           .Where(criteria => criteria != null)
                                           .ToList();
        }

        private ExternalDataSearchCriteriaDto ConvertToExternalDataSearchCriteriaDto(ServerInformation serverInfo, ExternalDataConfiguration configuration)
        {
            IReadOnlyList<SearchDataSourceDto> dataSources;
            // With the all-data type and every source selected, an empty source list is sent to
            // each server.
            if (GetSelectedSourceTypeName() == Resources.SelectAllData && IsAllSourcesSelected())
            {
                dataSources = new List<SearchDataSourceDto>();
            }
            else
            {
                // Otherwise the server gets the selected sources carrying its server id plus the
                // removed-sources entry. Duplicates by SourceId are merged, so several group
                // entries for one source become a single source.
                var eds = configuration.SearchDataSources.Where(ds => ds.ServerId == serverInfo.ServerId || ds.SourceId == RemovedDataSources).ToList();

                if (eds.Any())
                {
                    dataSources = eds.Distinct((ds1, ds2) => ds1.SourceId == ds2.SourceId)
                                     .Convert(ds => new SearchDataSourceDto(ds.SourceId, ds.SourceName));
                }
                else
                {
                    // No selected source belongs to this server, so it is not queried.
                    return null;
                }
            }

            return new ExternalDataSearchCriteriaDto((Guid)serverInfo.ServerId, serverInfo.Name, configuration.Start, configuration.End, configuration.SearchText, dataSources);
        }

        private void ShowInfoIconIfColumnsIsAboveTen()
        {
            // Compares the distinct column headers of the active result set with the budget: 8, or
            // 7 with more than one server. For example, two servers and 8 distinct headers set
            // IsMoreThanTenColumns to true.
            var maxNumberOfColumns = MaxColumnsForPdfReport;
            if (serverInformationService.HasMoreThanOneServer)
            {
                maxNumberOfColumns -= 1;
            }

            if (IsLiveModeEnabled)
            {
                IsMoreThanTenColumns = LiveExternalDataResults.ExternalDataResultsDistinctFields.Select(e => e.ColumnHeader).Count() > maxNumberOfColumns;
            }
            else
            {
                IsMoreThanTenColumns = SearchExternalDataResults.ExternalDataResultsDistinctFields.Select(e => e.ColumnHeader).Count() > maxNumberOfColumns;
            }
        }

        private Task AddBatchAsync(IReadOnlyList<ExternalDataSearchResultDto> results)
        {
            // Turns a batch of DTOs into result models, adds them to the list and the timeline,
            // then refreshes the count text and the timeline pages once per batch.
            foreach (var result in results)
            {
                // No need to request more if the search have been cancelled. And this will save us from accidentally adding markers after the search is cancelled.
                if (searchCancellationTokenSource == null || searchCancellationTokenSource.IsCancellationRequested)
                {
                    // Returning here also skips the count and timeline refresh for this batch.
                    return Task.CompletedTask;
                }

                // Results from a server the server information service no longer knows are
                // dropped.
                var serverInfo = serverInformationService.TryGetServerInformation((ServerId)result.ServerId);
                if (serverInfo != null)
                {
                    var resultModel = new ExternalDataResultModel(themeImageCache, result, serverInfo.Name);
                    SearchExternalDataResults.Add(resultModel);
                    AddMarkerToTimeline(resultModel);
                }
            }
            
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(ResultCountString)));
            externalDataTimelineModule.TimelineViewModel.RefreshTimelinePages();

            return Task.CompletedTask;
        }

        private void AddMarkerToTimeline(ExternalDataResultModel resultModel)
        {
            // Checks every existing icon linearly; a marker within TimeTolerance of one is
            // skipped. The result itself is still in the list, so close results share one icon.
            if (externalDataTimelineModule.Icons.Any(r => Math.Abs(resultModel.Position.Ticks - r.Position.Ticks) <= TimeTolerance))
            {
                return;
            }

            externalDataTimelineModule.Icons.Add(resultModel);
        }

        private void NavigateToEventView(ViewId viewId)
        {
            // Clears the view selection first, then shows either the view's layout item or a blank
            // view with a message. Each failure has its own message: no view id, unknown server,
            // or no layout item found.
            jumpToViewService.ClearViewSelection(this);

            if (viewId == null)
            {
                jumpToViewService.ShowBlankView(this, Resources.ExternalData_BlankViewWarning);
                return;
            }

            var serverInfo = GetServerInformation(viewId.ServerId);
            if (serverInfo == null)
            {
                jumpToViewService.ShowBlankView(this, Resources.CameraVideoControl_MissingServer);
                return;
            }

            var layoutItem = GetLayoutItemForView(viewId);
            if (layoutItem != null)
            {
                jumpToViewService.ShowView(this, layoutItem);
            }
            else
            {
                Log.Warn("No layoutItem found for the given viewId: " + viewId);
                jumpToViewService.ShowBlankView(this, Resources.ExternalData_BlankViewWarning);
            }
        }

        private LayoutItem GetLayoutItemForView(ViewId viewId)
        {
            // Looks up the root of the view's server and searches it by the view's database id.
            // Returns null when either the root or the layout item is missing.
            return viewCacheService.GetServerRoot(viewId.ServerId)?.FindLayoutItemByViewFrameId(viewId.DatabaseId);
        }

        private ServerInformation GetServerInformation(ServerId serverId)
        {
            return serverInformationService.GetAllServerInformation().FirstOrDefault(s => s.ServerId == serverId);
        }

        private async Task<IReadOnlyList<ExternalDataCountResultDto>> GetExternalDataCountInternalAsync(IReadOnlyList<ExternalDataSearchCriteriaDto> eventSearchCriteriaDtos, CancellationToken ct)
        {
            // A communication failure yields an empty list, which the caller treats as no limit
            // reached. Cancellation is not caught here and surfaces when the task is awaited.
            IReadOnlyList<ExternalDataCountResultDto> result = new List<ExternalDataCountResultDto>();
            try
            {
                result = await externalDataFacade.GetExternalDataCountAsync(eventSearchCriteriaDtos, ct);
            }
            catch (CommunicationException wcfException)
            {
                Log.Warn("Failed to get external data count: {0}", wcfException);
            }
            return result;
        }

        private async Task<List<string>> GetExternalDataColumnsInternalAsync(IReadOnlyList<ExternalDataSearchCriteriaDto> eventSearchCriteriaDtos, CancellationToken ct)
        {
            // Column names from all servers are merged and duplicates removed; a communication
            // failure gives an empty column list.
            IReadOnlyList<ExternalDataColumnsResultDto> columnsResults = new List<ExternalDataColumnsResultDto>();
            try
            {
                columnsResults = await externalDataFacade.GetExternalDataColumnsAsync(eventSearchCriteriaDtos, ct);
            }
            catch (CommunicationException wcfException)
            {
                Log.Warn("Failed to get external data columns: {0}", wcfException);
            }
            return columnsResults
                  .SelectMany(r => r.Columns)
                  .Distinct()
                  .ToList();
        }

        private bool CanExport()
        {
            // && binds tighter than ||, so export is possible with search results outside live
            // mode or with filtered live results in live mode.
            return !IsLiveModeEnabled && !SearchExternalDataResults.IsEmpty() 
                || IsLiveModeEnabled && !FilteredLiveExternalDataResults.IsEmpty();
        }

        private void LiveExternalDataResultsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Keeps timeline icons and the filtered list in step with the live collection. New
            // items go through LiveFilter, and removed items are taken out of both lists whether
            // or not they passed.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (ExternalDataResultModel liveDataModel in e.NewItems)
                    {
                        AddLiveDataMarkerToTimeline(liveDataModel);
                        AddToFilteredLiveExternalDataResults(liveDataModel);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (ExternalDataResultModel liveDataModelToRemove in e.OldItems)
                    {
                        externalDataTimelineModule.Icons.Remove(liveDataModelToRemove);
                        FilteredLiveExternalDataResults.Remove(liveDataModelToRemove);
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // A reset empties the filtered list.
                    FilteredLiveExternalDataResults.Clear();
                    break;
            }
            
            // After every change, the column warning and the live count text are recomputed.
            ShowInfoIconIfColumnsIsAboveTen();
            UpdateLiveDataResultsStringInternal();
        }

        private void AddLiveDataMarkerToTimeline(ExternalDataResultModel lastAddedItem)
        {
            // A null filter lets every item through.
            if (LiveFilter == null || LiveFilter(lastAddedItem))
            {
                AddMarkerToTimeline(lastAddedItem);
            }
        }

        private void AddToFilteredLiveExternalDataResults(ExternalDataResultModel lastAddedItem)
        {
            if (LiveFilter == null || LiveFilter(lastAddedItem))
            {
                FilteredLiveExternalDataResults.Add(lastAddedItem);
            }
        }

        private void UpdateLiveDataResultsStringInternal()
        {
            // Once the filtered list reaches the MaxLiveExternalDataEntries setting, the live
            // count format replaces the plain count format.
            if (FilteredLiveExternalDataResults.Count >= GeneralUserSettings.MaxLiveExternalDataEntries)
            {
                LiveResultCountString = string.Format(CultureInfo.InvariantCulture, Resources.ExternalData_LiveResultCount, FilteredLiveExternalDataResults.Count);
            }
            else
            {
                LiveResultCountString = string.Format(CultureInfo.InvariantCulture, Resources.ExternalData_SearchResultCount, FilteredLiveExternalDataResults.Count);
            }
        }

        private void SetFilteredLiveExternalDataResults()
        {
            // Rebuilds the filtered list from the whole live collection using the current filter.
            FilteredLiveExternalDataResults.Clear();
            foreach (ExternalDataResultModel resultModel in LiveExternalDataResults)
            {
                AddToFilteredLiveExternalDataResults(resultModel);
            }
        }

        private static bool StringContainsStringIgnoreCase(string source, string toCheck)
        {
            // A null source makes the ?. call yield null, and null >= 0 is false, so null text
            // never matches.
            return source?.IndexOf(toCheck, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private void ValidateAndApplyLiveFilter()
        {
            // Acts only in live mode. The filter is rebuilt first because the markers and the
            // filtered list both apply it.
            if (!IsLiveModeEnabled)
            {
                return;
            }

            SetExternalDataLiveFilter();
            ApplyLiveFilterToTimelineMarkers();
            SetFilteredLiveExternalDataResults();
            UpdateLiveDataResultsStringInternal();
            NotifyAllPropertiesChanged(); // This method is called when text is typed so that view can call export command validation
        }

        private void SetExternalDataLiveFilter()
        {
            // The predicate reads SelectedDataSources and SearchText each time it runs, not when
            // it is built.
            LiveFilter = null;
            LiveFilter = o =>
            {
                var item = (ExternalDataResultModel)o;

                // An item must belong to a selected source, matched by both server id and source
                // name.
                if (!SelectedDataSources.Convert(ds => (ExternalDataSourceItemModel)ds).Contains(eds => eds.ServerId == item.ServerId && eds.SourceName == item.SourceName.ToString()))
                {
                    return false;
                }

                var searchInServerNameResult = false;

                if (!string.IsNullOrEmpty(SearchText))
                {
                    searchInServerNameResult = serverInformationService.HasMoreThanOneServer && StringContainsStringIgnoreCase(item.ServerName, SearchText);
                }

                // Empty search text passes the item. Otherwise the text must appear, ignoring
                // case, in a data value, the source name, the server name when more than one
                // server exists, or the detailed local occurrence time.
                return (string.IsNullOrEmpty(SearchText) || item.Data.Any(d => StringContainsStringIgnoreCase(d.Value.ExportValue(), SearchText))
                                                         || StringContainsStringIgnoreCase(item.SourceName.ToString(), SearchText)) || searchInServerNameResult
                                                                                                                                     || StringContainsStringIgnoreCase(item.OccurrenceTimeLocal.ToDetailedString(), SearchText);
            };
        }

        private void ApplyLiveFilterToTimelineMarkers()
        {
            // Icons are cleared only when a source is selected or text is entered. Otherwise
            // existing icons stay, and re-adding them is deduplicated by TimeTolerance.
            if (SelectedDataSources.Any() || !string.IsNullOrEmpty(SearchText))
            {
                externalDataTimelineModule.Icons.Clear();
            }

            foreach (ExternalDataResultModel resultModel in LiveExternalDataResults)
            {
                AddLiveDataMarkerToTimeline(resultModel);
            }
        }

        private void PopulateTimeSettingItemCollection()
        {
            // Fills the time options in display order: live, relative ranges from 1 hour to 30
            // days, then the custom one from the provider.
            TimeSettings.Clear();
            TimeSettings.Add(new LiveTimeSetting());
            TimeSettings.Add(new RelativeTimeSetting(Resources.TimeSetting_Last_Hour, "time_setting_last_hour", UserInteractionTelemetryResources.LastHour, TimeSpan.FromHours(1)));
            TimeSettings.Add(new RelativeTimeSetting(Resources.TimeSetting_Last_4_Hours, "time_setting_last_4_hours", UserInteractionTelemetryResources.Last4Hours, TimeSpan.FromHours(4)));
            TimeSettings.Add(new RelativeTimeSetting(Resources.TimeSetting_Last_12_Hours, "time_setting_last_12_hours", UserInteractionTelemetryResources.Last12Hours, TimeSpan.FromHours(12)));
            var selected = new RelativeTimeSetting(Resources.TimeSetting_Last_24_Hours, "time_setting_last_24_hours", UserInteractionTelemetryResources.Last24Hours, TimeSpan.FromHours(24));
            TimeSettings.Add(selected);
            // Selected as soon as it is added. This goes through SelectedTimeSetting and sets
            // IsLiveModeEnabled to false.
            SelectedTimeSetting = selected;
            TimeSettings.Add(new RelativeTimeSetting(Resources.TimeSetting_Last_48_Hours, "time_setting_last_48_hours", UserInteractionTelemetryResources.Last48Hours, TimeSpan.FromHours(48)));
            TimeSettings.Add(new RelativeTimeSetting(Resources.TimeSetting_Last_7_Days, "time_setting_last_7_days", UserInteractionTelemetryResources.Last7Days, TimeSpan.FromDays(7)));
            TimeSettings.Add(new RelativeTimeSetting(Resources.TimeSetting_Last_30_Days, "time_setting_last_30_days", UserInteractionTelemetryResources.Last30Days, TimeSpan.FromDays(30)));
            TimeSettings.Add(customTimeSettingProvider(this));
        }

        private void PopulateDataSourceTypes()
        {
            // The all-data type comes first, followed by one type per distinct ComponentId across
            // servers, taking the type name from the first config seen.
            IList<ExternalDataSourceTypeModel> dataSourceTypes = new List<ExternalDataSourceTypeModel>
            {
                new ExternalDataSourceTypeModel(Resources.SelectAllData)
            };

            foreach (var searchOptionConfigDto in GetCachedSearchOptionConfigs().Distinct((soe1, soe2) => soe1.ComponentId == soe2.ComponentId).ToList())
            {
                dataSourceTypes.Add(new ExternalDataSourceTypeModel(searchOptionConfigDto.ComponentTypeName, searchOptionConfigDto.ComponentId));
            }

            // A third-party type is added only when some cached source has no ComponentId.
            if (externalDataSourcesCacheService.GetExternalDataSources().Any(ds => string.IsNullOrEmpty(ds.ComponentId)))
            {
                dataSourceTypes.Add(new ExternalDataSourceTypeModel(Resources.SelectThirdParty));
            }

            // The previous type is kept by name if it still exists; otherwise the first entry, all
            // data, is chosen. Assigning it repopulates sources and search options before the type
            // list is refilled.
            SelectedSourceType = dataSourceTypes.FirstOrDefault(t => t.Name == GetSelectedSourceTypeName()) ?? dataSourceTypes.First();
            DataSourceTypes.Clear();
            DataSourceTypes.AddRange(dataSourceTypes);
        }

        private void PopulateExternalDataSources(bool retainPreviousSelection)
        {
            // Rebuilds the source list for the selected type and decides which sources stay
            // selected.
            var allDataSources = externalDataSourcesCacheService.GetExternalDataSources();

            var hasMoreThanOneServer = serverInformationService.GetAllServerIds().Count() > 1;

            List<ExternalDataSourceItemModel> dataSourceItems;
            if (IsComponentSourceTypeSelected())
            {
                // Component types take their source label from the component's cached config,
                // falling back to the generic label when that is empty.
                SourceName = GetCachedSearchOptionConfig(SelectedSourceType.ComponentId).SourceName;

                if (string.IsNullOrEmpty(SourceName))
                {
                    SourceName = Resources.SourceLabel;
                }

                var dataSourceItemModels = new List<ExternalDataSourceItemModel>();

                foreach (var entity in allDataSources.Where(eds => eds.ComponentId == SelectedSourceType.ComponentId)
                                                      .OrderBy(eds => eds.ServerName))
                {
                    // Server names are shown only when more than one server exists.
                    var serverName = hasMoreThanOneServer ? entity.ServerName : null;

                    // A source in several groups yields one item per group, so the same source can
                    // appear several times with different group names.
                    if (entity.GroupNames?.Any() == true)
                    {
                        foreach (var groupName in entity.GroupNames)
                        {
                            dataSourceItemModels.Add(new ExternalDataSourceItemModel(entity.ServerId, serverName, entity.Id.GetValueOrDefault(), entity.Name, groupName));
                        }
                    }
                    else
                    {
                        dataSourceItemModels.Add(new ExternalDataSourceItemModel(entity.ServerId, serverName, entity.Id.GetValueOrDefault(), entity.Name));
                    }
                }

                dataSourceItems = dataSourceItemModels.OrderBy(eds => eds.GroupName)
                                                      .ThenBy(eds => eds.Name)
                                                      .ToList();
            }
            else
            {
                SourceName = Resources.SourceLabel;
                
                // The third-party type keeps only sources without a ComponentId; the all-data type
                // keeps every source.
                if (SelectedSourceType.Name == Resources.SelectThirdParty)
                {
                    allDataSources = allDataSources.Where(e => string.IsNullOrEmpty(e.ComponentId)).ToList();
                }

                dataSourceItems = allDataSources.OrderBy(eds => eds.ServerName)
                                                .ThenBy(eds => eds.Name)
                                                .Select(e => new ExternalDataSourceItemModel(e.ServerId,
                                                                                             hasMoreThanOneServer ? e.ServerName : null,
                                                                                             e.Id.GetValueOrDefault(),
                                                                                             e.Name,
                                                                                             Resources.SelectAllSources))
                                                .ToList();
            }

            // Only the all-data type gets the removed-sources entry, with SourceId 0 and an empty
            // server id.
            if (SelectedSourceType.Name == Resources.SelectAllData)
            {
                var removedData = new ExternalDataSourceItemModel(ServerId.Empty,
                                                                  null,
                                                                  RemovedDataSources,
                                                                  Resources.RemovedSources,
                                                                  Resources.SelectAllSources)
                                  {
                                      ToolTip = Resources.OtherRemovedSources,
                                      FontWeight = FontWeights.Bold
                                  };

                dataSourceItems.Add(removedData);
            }

            // Read before ExternalDataSources is replaced, because the check compares the old
            // list's count with the selection's. On the first call both lists are empty, 0 equals
            // 0, and every source starts selected. Likewise, a full selection of 5 grows to all 6
            // when a source appears.
            var isAllSourcesSelected = IsAllSourcesSelected();

            ExternalDataSources = dataSourceItems.ToList<IMultiSelectComboBoxItemModel>();

            if (isAllSourcesSelected || !retainPreviousSelection)
            {
                SelectedDataSources = dataSourceItems.ToList<IMultiSelectComboBoxItemModel>();
            }
            else
            {
                // Retain previous selected data source types if found in the new list
                var typesToSelect = dataSourceItems.Where(
                    item => SelectedDataSources.Convert(ds => (ExternalDataSourceItemModel)ds).Contains(selected => item.SourceId == selected.SourceId && item.GroupName == selected.GroupName));
                SelectedDataSources = typesToSelect.ToList<IMultiSelectComboBoxItemModel>();
            }
        }

        private void PopulateSearchOptions(bool retainPreviousSelection)
        {
            // Only component data sources have search options
            if (!IsComponentSourceTypeSelected() || IsLiveModeEnabled)
            {
                SearchOptions.Clear();
                return;
            }

            // Retain search options if changes are made to data sources
            if (retainPreviousSelection)
            {
                // A retained selection keeps the current options along with any text already
                // entered.
                return;
            }

            var searchOptionConfig = GetCachedSearchOptionConfig(SelectedSourceType.ComponentId);
            if (searchOptionConfig == null)
            {
                SearchOptions.Clear();
                return;
            }

            SearchOptions.Clear();
            // DTO types without a mapping in ToSearchOptionViewModel come back null and are
            // dropped.
            SearchOptions.AddRange(searchOptionConfig.SearchOptions.Select(ToSearchOptionViewModel).Where(so => so != null));
        }

        private static SearchOptionViewModelBase ToSearchOptionViewModel(SearchOptionDto searchOptionDto)
        {
            switch (searchOptionDto)
            {
                case SearchOptionEnumerationDto dto:
                    return new EnumerationSearchOptionViewModel(dto.Id, dto.Name, dto.Options.Convert(o => new EnumerationOptionItem(o.Name, o.Expression)));
                case SearchOptionMultiSelectDto dto:
                    return new MultiSelectSearchOptionViewModel(dto.Id, dto.Name, dto.Options.Convert(o => new MultiSelectOptionItem(o.Name, o.GroupName, o.Expression)));
                case SearchOptionTextDto dto:
                    return new TextSearchOptionViewModel(dto.Id, dto.Name, dto.Expression);
                default:
                    return null;
            }
        }

        private bool IsAllSourcesSelected()
        {
            // Compares counts only, not items: equal lengths count as all selected.
            return ExternalDataSources.Count == SelectedDataSources.Count;
        }

        private string GetSelectedSourceTypeName()
        {
            return SelectedSourceType?.Name;
        }

        private bool IsComponentSourceTypeSelected()
        {
            return SelectedSourceType?.ComponentId != null;
        }
        
        private void SetSearchOptionsChanged()
        {
            // True when any source is deselected or any option has search text.
            SearchOptionsChanged = !IsAllSourcesSelected() || SearchOptions.Any(so => so.SearchText != null);
        }

        private async Task LoadAllServerSearchOptionConfigsAsync()
        {
            // Servers are loaded one after another, each awaited before the next starts.
            foreach (var serverId in serverInformationService.GetAllServerIds())
            {
                await LoadServerSearchOptionConfigsAsync(serverId);
            }
        }

        private async Task LoadServerSearchOptionConfigsAsync(ServerId serverId)
        {
            var searchOptionConfigs = await GetAllSearchOptionConfigsAsync(serverId);
            // Each server's result replaces its entry; a failed or cancelled load stores an empty
            // list for that server.
            serverSearchOptionConfigs.Write(dictionary => dictionary[serverId] = searchOptionConfigs);
        }

        private async Task<IReadOnlyList<ExternalDataSearchOptionConfigDto>> GetAllSearchOptionConfigsAsync(ServerId serverId)
        {
            IReadOnlyList<ExternalDataSearchOptionConfigDto> responses = new List<ExternalDataSearchOptionConfigDto>();

            if (searchOptionsCts == null || searchOptionsCts.IsCancellationRequested)
            {
                return responses;
            }

            // The current language code setting is sent with the request.
            var languageCode = localizationService.GetLanguageCodeSetting();

            try
            {
                responses = await externalDataSearchOptionFacade.GetAllExternalDataSearchOptionConfigAsync(new ServerIdDto((Guid)serverId), languageCode, searchOptionsCts.Token);
            }
            catch (CommunicationException wcfException)
            {
                Log.Warn("Failed to load search option configs from database when loading view: {0}", wcfException);
            }
            catch (OperationCanceledException)
            {
                // A cancellation from OnUnloaded ends the load quietly, returning the empty list.
                Log.Debug("Loading search option configs cancelled");
            }

            return responses;
        }

        private ExternalDataSearchOptionConfigDto GetCachedSearchOptionConfig(string componentId)
        {
            // Returns the first config for the component found across all servers.
            return GetCachedSearchOptionConfigs(componentId).First();
        }

        private IEnumerable<ExternalDataSearchOptionConfigDto> GetCachedSearchOptionConfigs(string componentId = null)
        {
            return serverSearchOptionConfigs.Read(dictionary => 
            {
                // Flattens the config lists of all servers; with a component id, only that
                // component's configs remain. Entries repeated across servers are kept here, and
                // PopulateDataSourceTypes merges them by ComponentId.
                var searchConfigList = dictionary.Select(p => p.Value).SelectMany(p => p);
                if (componentId != null)
                {
                    searchConfigList = searchConfigList.Where(soc => soc.ComponentId == componentId);
                }
                return searchConfigList;
            });
        }
    }
}
