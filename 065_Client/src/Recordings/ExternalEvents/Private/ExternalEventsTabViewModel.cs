/*
 * Searches external events on every server the client knows, within a date range and a text
 * filter, and shows the hits both as a list and as icons on the shared timeline. A hit can then be
 * opened in the view linked to it. Search builds a configuration with UTC times. SearchAsync
 * replaces the cancellation source and runs SearchInternalAsync through the throttler. That method
 * clears old results, asks for counts to detect the result limit, then streams results through
 * _addBatcher into AddBatchAsync. The single _cts field links SearchAsync, Cancel, Clear and tab
 * removal: a new search or a cancel stops the one in flight.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.CompilerServices;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using CA.Core.Remoting;
using Client.Common;
using Client.Common.Cache.Permission;
using Client.Common.Cache.Views;
using Client.Common.Telemetering;
using Client.Common.UI.Controls.TimeLine;
using Client.Common.UI.ValidationRules;
using Client.Management;
using Client.Properties;
using Client.Themes.Svg;
using Client.Tabs.Settings;
using Client.Views.Data;
using WindowsClientApi.Video.ExternalData;
using Client.Views.Tab;
using Client.Views.Tab.Hotkey;
using Client.Views.Tab.Navigation;
using Client.Views.Tab.Playback;
using Telvonex.UI.UIDispatcher;
using System.ServiceModel;
using Client.Application.Hotkey;
using Client.Application.Settings;

namespace Client.Recordings.ExternalEvents.Private
{
	[RegistrationVisibility(RegistrationVisibility.Internal)]
	internal sealed class ExternalEventsTabViewModel :
		NavigationTabViewModelBase,
		IExternalEventsTabViewModel
	{
		/// <summary>
		/// 100 ms expressed in ticks (1,000,000). AddBatchAsync uses it to skip a timeline icon for
		/// a hit that lies this close to an existing icon.
		/// </summary>
		private static readonly long TimeTolerance = TimeSpan.FromMilliseconds(100).Ticks;

		private readonly IServerInformationService _serverInformationService;
		private readonly Func<ExternalEventSearchResultDto, string, ExternalEventResultModel> _resultModelProvider;
		private readonly IViewService _viewService;
		private readonly IViewCacheService _viewCacheService;
		private readonly IJumpToViewService _jumpToViewService;
		private readonly IExternalEventFacade _externalEventFacade;
		private readonly IExternalEventsTimelineModule _externalEventsTimelineModule;
		/// <summary>
		/// Every search runs through this one throttler, which SearchAsync hands
		/// SearchInternalAsync at normal priority.
		/// </summary>
		private readonly TaskThrottler _taskThrottler = new TaskThrottler(1);
		/// <summary>
		/// Collects DTOs as the remote search delivers them and passes them in batches to
		/// AddBatchAsync, which the constructor wires. ClearSearchResults cancels it, and
		/// SearchInternalAsync flushes it at the end.
		/// </summary>
		private readonly BatchHelper<ExternalEventSearchResultDto> _addBatcher = new BatchHelper<ExternalEventSearchResultDto>();

		/// <summary>
		/// Source for the current search. SearchAsync replaces it, and Cancel disposes it and sets
		/// it to null, so it is null after a cancel.
		/// </summary>
		private CancellationTokenSource _cts;
		/// <summary>
		/// Sum of the per-server counts. It is set only when some server reports its limit reached,
		/// and ResultCountString shows it next to the loaded count.
		/// </summary>
		private long _totalSearchCount;

		public ExternalEventsTabViewModel(
			ICameraNavigationGroupPlugin cameraNavigationGroupPlugin,
			IViewNavigationGroupPlugin viewNavigationGroupPlugin,
			IServerInformationService serverInformationService,
			IAggregatedTimelineViewModel aggregatedTimelineViewModel,
			IUserPermissionsCacheService permissionsCacheService,
			IViewModelService viewModelService,
			Func<ExternalEventSearchResultDto, string, ExternalEventResultModel> resultModelProvider,
			IDispatcherService dispatcherService,
			IViewService viewService,
			INavigationHotkeyService navigationHotkeyService,
			INavigationViewModel navigationViewModel,
			IGeneralUserSettings generalUserSettings,
			IBreadcrumbBarViewModel breadcrumbBarViewModel,
			IJumpToViewService jumpToViewService,
			IExternalEventFacade externalEventFacade,
			IExternalEventsTimelineModule externalEventsTimelineModule,
			IViewCacheService viewCacheService,
			CA.Core.Telemetering.ITelemetryConfigurationService telemetryConfigurationService,
			Client.Common.UI.Customization.ICustomizationClientSettings clientSettings)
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
			_serverInformationService = serverInformationService;
			_resultModelProvider = resultModelProvider;
			_viewService = viewService;
			_viewCacheService = viewCacheService;
			_jumpToViewService = jumpToViewService;
			_externalEventFacade = externalEventFacade;
			_externalEventsTimelineModule = externalEventsTimelineModule;
			// Wired before any search can start, so every batch from the remote callback reaches
			// AddBatchAsync.
			_addBatcher.BatchFunc = AddBatchAsync;

			Results = new ExternalEventsResultList();
			// The default window is the last 24 hours in local time; Search converts both ends to
			// UTC.
			StartDateTime = DateTime.Now.AddDays(-1);
			EndDateTime = DateTime.Now;
			IconTemplateKey = IconKeys.ExternalEventsIconTemplate;
			IsPlaybackMode = true;
			NavigationConfiguration.IsViewNavigationEnabled = true;
			NavigationConfiguration.IsHotspotNavigationEnabled = false;
			NavigationConfiguration.IsPlaybackNavigationEnabled = false;
			// Registering the module places its Icons on the shared timeline; AddBatchAsync fills
			// them and refreshes the pages.
			AggregatedTimelineViewModel.TimelineViewModel.RegisterModule(_externalEventsTimelineModule);

			SearchCommand = new RelayCommand(
				Search,
				() =>
				{
					// Both values are read and discarded, and the predicate returns true, so
					// searching is never disabled by this command.
					_ = StartDateTime;
					_ = EndDateTime;
					return true;
				});

			CancelCommand = new RelayCommand(
				Cancel,
				() => IsSearching);

			GoToCommand = new RelayCommand(GoToSelectedResult);
			
			SetNavigationPlugins(new INavigationGroupPlugin[]
			{
				viewNavigationGroupPlugin, cameraNavigationGroupPlugin
			});
		}


		public bool IsBeta
		{
			get { return true; }
		}

		public override TabIdentifier Identifier
		{
			get
			{
				return TabIdentifier.ExternalEvents;
			}
		}

		public override string TelemetryName
		{
			get { return UserInteractionTelemetryResources.ExternalEvent; }
		}

		public override string AutomationId => "external_events";

		public override string HelpTopic
		{
			get { return "t10148979"; }
		}

		
		public string Name
		{
			get { return Resources.NewTabItem_ExternalDataSearch; }
		}

		public string LimitedSearchResultTooltip
		{
			// Regex.Unescape turns escape sequences stored in the resource text, such as \n, into
			// real characters.
			get { return Regex.Unescape(Resources.ExternalEvents_LimitedSearchResult_Tooltip); }
		}

		public ExternalEventsResultList Results { get; set; }

		public ExternalEventResultModel SelectedResult
		{
			get { return Get<ExternalEventResultModel>(); }
			set { Set(value); }
		}

		public string SearchText
		{
			get { return Get<string>(); }
			set { Set(value); }
		}

		public ICommand SearchCommand { get; }
		public ICommand CancelCommand { get; }
		public ICommand GoToCommand { get; }

		/// <summary>
		/// With the limit reached, it shows loaded and total counts, for example 250 loaded of 1040
		/// found. The setters of IsSearching and IsSearchLimitReached, and AddBatchAsync, raise
		/// change notifications for it.
		/// </summary>
		public string ResultCountString
		{
			get
			{
				// Search results initially can be null
				var resultCount = Results?.Count ?? 0;

				if (IsSearchLimitReached)
				{
					return string.Format(CultureInfo.InvariantCulture, Resources.ExternalEvents_SearchResultCountWithTotal, resultCount, _totalSearchCount);
				}

				return string.Format(CultureInfo.InvariantCulture, Resources.ExternalEvents_SearchResultCount, resultCount);
			}
		}

		public bool IsSearching
		{
			get { return Get<bool>(); }
			private set
			{
				Set(value);
				OnPropertyChanged(new PropertyChangedEventArgs(nameof(ResultCountString)));
			}
		}

		public bool IsSearchLimitReached
		{
			get { return Get<bool>(); }
			private set
			{
				Set(value);
				OnPropertyChanged(new PropertyChangedEventArgs(nameof(ResultCountString)));
			}
		}

		public DateTime StartDateTime
		{
			get { return Get<DateTime>(); }
			// Clamped to CalendarEndDate, so no start later than the end of tomorrow is stored;
			// EndDateTime does the same.
			set { Set(value > CalendarEndDate ? CalendarEndDate : value); }
		}

		public DateTime EndDateTime
		{
			get { return Get<DateTime>(); }
			set { Set(value > CalendarEndDate ? CalendarEndDate : value); }
		}

		/// <summary>
		/// Recomputed from the clock on each read: for any time on day D it returns day D+1 at
		/// 23:59.
		/// </summary>
		public DateTime CalendarEndDate
		{
			get
			{
				var dateTime = DateTime.Now;

				return dateTime.Date
					.AddDays(1)
					.AddHours(23)
					.AddMinutes(59);
			}
		}

		/// <summary>
		/// On close, a start after the end pushes the end to start plus one day, which the
		/// EndDateTime setter then clamps. For example, a start of D+1 23:00 gives D+2 23:00,
		/// stored as D+1 23:59. On open, CalendarEndDate is re-announced so the picker bound
		/// follows the current day.
		/// </summary>
		public bool IsShowingStartPopup
		{
			get { return Get<bool>(); }
			set
			{
				if (value == false)
				{
					if (StartDateTime > EndDateTime)
					{
						EndDateTime = StartDateTime.AddDays(1);
					}
				}
				else
				{
					OnPropertyChanged(new PropertyChangedEventArgs(nameof(CalendarEndDate)));
				}

				Set(value);
			}
		}

		/// <summary>
		/// Mirror of the start popup: on close, an end before the start moves the start to end
		/// minus one day.
		/// </summary>
		public bool IsShowingEndPopup
		{
			get { return Get<bool>(); }
			set
			{
				if (value == false)
				{
					if (EndDateTime < StartDateTime)
					{
						StartDateTime = EndDateTime.AddDays(-1);
					}
				}
				else
				{
					OnPropertyChanged(new PropertyChangedEventArgs(nameof(CalendarEndDate)));
				}

				Set(value);
			}
		}

		/// <summary>
		/// Cancels, empties the list and icons and resets both flags; OnTabRemoved calls it.
		/// </summary>
		public void Clear()
		{
			Cancel();
			ClearSearchResults();
			IsSearching = false;
			IsSearchLimitReached = false;
		}

		/// <summary>
		/// The previous source is cancelled and disposed before the new one is made, so an earlier
		/// search, running or still queued, sees cancellation. Only the token captured here reaches
		/// SearchInternalAsync.
		/// </summary>
		public Task SearchAsync(ExternalEventsConfiguration configuration)
		{
			_cts?.Cancel();
			_cts?.Dispose();
			_cts = new CancellationTokenSource();

			var ct = _cts.Token;

			return _taskThrottler.Run(() => SearchInternalAsync(configuration, ct), TaskPriority.Normal);
		}

		/// <summary>
		/// Asks only on a non-forced removal during a search. OK lets the tab close, after which
		/// OnTabRemoved cancels the search; Cancel keeps the tab.
		/// </summary>
		public override bool OnTabRemoving(bool isForced = false)
		{
			if (isForced || !IsSearching)
			{
				return base.OnTabRemoving(isForced);
			}

			var result = _viewService.ShowMessageBoxWithTelemetry(
				this,
				Resources.ExternalEvents_TabRemovingWarning,
				Name,
				MessageBoxButton.OKCancel,
				MessageBoxImage.Warning,
				UserInteractionTelemetryResources.ClosingTheTabWillCancelTheSearch);

			return result == MessageBoxResult.OK;
		}

		public override void OnTabRemoved()
		{
			base.OnTabRemoved();

			Clear();
		}

		/// <summary>
		/// Hotkeys reach the base handling only while this tab is active and navigated to.
		/// </summary>
		protected override void OnHotKeyTriggered(object sender, HotkeyEventArgs e)
		{
			if (IsActive && IsNavigatedTo)
			{
				base.OnHotKeyTriggered(sender, e);
			}
		}

		/// <summary>
		/// Setting the field to null keeps a later Cancel or SearchAsync from cancelling the
		/// disposed source again. IsSearching is left for the running search's finally block to
		/// reset.
		/// </summary>
		private void Cancel()
		{
			Log.Info("ControlEvent - Search cancelled");

			_cts?.Cancel();
			_cts?.Dispose();
			_cts = null;
		}

		private void Search()
		{
			SelectedResult = null;
			var configuration = new ExternalEventsConfiguration(
				StartDateTime.ToUniversalTime(),
				EndDateTime.ToUniversalTime(),
				SearchText);

			Log.Info("ControlEvent - Event Search {0}", configuration);

			SearchAsync(configuration).FailOnFaulted();
		}
		
		private void GoToSelectedResult()
		{
			if (SelectedResult == null)
			{
				return;
			}

			Log.Info("ControlEvent - Go to result");

			// This ensures that the correct time is showed in the timeline after navigating to the recording view
			AggregatedTimelineViewModel.GoToPosition(SelectedResult.OccurrenceTimeUtc);

			NavigateToEventView(SelectedResult.ViewId);
		}

		/// <summary>
		/// Runs one search end to end. A CommunicationException or a cancellation is logged and
		/// swallowed, other exceptions propagate, and IsSearching is reset in all cases.
		/// </summary>
		private async Task SearchInternalAsync(ExternalEventsConfiguration configuration, CancellationToken ct)
		{
			try
			{
				// A search cancelled or replaced while waiting in the throttler stops here, before
				// it clears the shared result list.
				ct.ThrowIfCancellationRequested();

				ClearSearchResults();
				IsSearching = true;
				IsSearchLimitReached = false;
				_totalSearchCount = 0;
				
				var partialResult = new RemoteResults<ExternalEventSearchResultDto>(
					dto => _addBatcher.AddRequest(dto));

				// The same criteria list drives both the count request and the search.
				var searchCriteriaDtos = GetExternalEventSearchCriteriaDtos(configuration);

				var countResults = await _externalEventFacade.GetExternalEventsCountAsync(searchCriteriaDtos, ct);
				// If any server hits its limit, the total is the sum over all servers; for example
				// counts of 1000 (limited) and 40 give 1040.
				if (countResults.Any(result => result.IsLimitReached))
				{
					_totalSearchCount = countResults.Sum(result => result.Count);
					IsSearchLimitReached = true;
				}

				await _externalEventFacade.SearchExternalEventsAsync(searchCriteriaDtos, partialResult, ct);

				// Flushes the last partial batch, which would otherwise stay queued after the
				// stream ends.
				await _addBatcher.BatchAllRemainingAsync();
			}
			catch (CommunicationException e)
			{
				Log.Warn("Failed to perform search: {0}", e);
			}
			catch (OperationCanceledException)
			{
				Log.Debug("Search cancelled");
			}
			finally
			{
				IsSearching = false;
			}
		}

        /// <summary>
        /// One criteria entry per known server, each with the same UTC range and search text.
        /// </summary>
        private List<ExternalEventSearchCriteriaDto> GetExternalEventSearchCriteriaDtos(ExternalEventsConfiguration configuration)
        {
            return _serverInformationService.GetAllServerInformation()
                .Select(
                    s => new ExternalEventSearchCriteriaDto(
                        s.ServerId,
                        s.Name,
                        configuration.Start,
                        configuration.End,
                        configuration.SearchText)).ToList();
        }

        /// <summary>
        /// Pending batches are cancelled before the list and icons are emptied.
        /// </summary>
        private void ClearSearchResults()
		{
			_addBatcher.Cancel();
			Results.Clear();
			_externalEventsTimelineModule.Icons.Clear();
		}

		/// <summary>
		/// Drops hits whose server is no longer known. Every other hit goes into Results, but it
		/// gets an icon only when no icon lies within TimeTolerance. For example, with an icon at
		/// 12:00:00.000, a hit at .080 gets none and one at .150 gets its own. The count text and
		/// timeline refresh once per batch, and the work completes synchronously.
		/// </summary>
		private Task AddBatchAsync(IReadOnlyList<ExternalEventSearchResultDto> results)
		{
			foreach (var result in results)
			{
				var serverInformation = _serverInformationService.TryGetServerInformation(result.ServerId);
				if (serverInformation == null)
				{
					continue;
				}

				var resultModel = _resultModelProvider(result, serverInformation.Name);
				Results.Add(resultModel);
				// Only existing icons are compared, so each cluster is measured from the first hit
				// that got an icon.
				if (_externalEventsTimelineModule.Icons.Any(r => Math.Abs(resultModel.Position.Ticks - r.Position.Ticks) <= TimeTolerance))
					continue;

				_externalEventsTimelineModule.Icons.Add(resultModel);
			}

			OnPropertyChanged(new PropertyChangedEventArgs(nameof(ResultCountString)));
			_externalEventsTimelineModule.TimelineViewModel.RefreshTimelinePages(false);

			return Task.CompletedTask;
		}

		/// <summary>
		/// Clears the selection first. A null view id or no layout item shows a blank view with the
		/// external events warning, and an unknown server shows the missing-server message.
		/// </summary>
		private void NavigateToEventView(ViewId viewId)
		{
			_jumpToViewService.ClearViewSelection(this);

			if (viewId == null)
			{
				_jumpToViewService.ShowBlankView(this, Resources.ExternalEvents_BlankViewWarning);
				return;
			}

			var serverInformation = GetServerInformation(viewId.ServerId);
			if (serverInformation == null)
			{
				_jumpToViewService.ShowBlankView(this, Resources.CameraVideoControl_MissingServer);
				return;
			}

			var layoutItem = GetLayoutItemForView(viewId);
			if (layoutItem != null)
			{
				_jumpToViewService.ShowView(this, layoutItem);
				return;
			}

			Log.Warn("No layoutItem found for the given viewId: " + viewId);

			_jumpToViewService.ShowBlankView(this, Resources.ExternalEvents_BlankViewWarning);
		}

		/// <summary>
		/// Returns null when the server has no cached root or no layout item matches the view's
		/// database id.
		/// </summary>
		private LayoutItem GetLayoutItemForView(ViewId viewId)
		{
			var serverRoot = _viewCacheService.GetServerRoot(viewId.ServerId);
			return serverRoot?.FindLayoutItemByViewFrameId(viewId.DatabaseId);
		}

		/// <summary>
		/// Linear scan over all server entries; returns null when none matches.
		/// </summary>
		private ServerInformation GetServerInformation(ServerId serverId)
		{
			return _serverInformationService
				.GetAllServerInformation()
				.FirstOrDefault(s => s.ServerId == serverId);
		}
	}
}
