/*
 * Links a playback timeline to the export list in both directions. Requests are built from
 * recordings, events, smart search results, snapshots or the two export markers, and the export
 * list is drawn back onto the timeline as selections. Each command pairs a Can* predicate that
 * decides whether it is enabled with an action; adds and removals run on a thread-pool task behind
 * a progress dialog. The export tab's Requests collection is shared state that this module both
 * changes and observes. TimelineViewModel must be assigned before Register, because
 * ResetTimelineSelection uses it without a null check; Unregister undoes both subscriptions that
 * Register makes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.MediaEngine.Streaming;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Telemetry;
using Telvonex.UI.UIDispatcher;
using Client.Common.Cameras.Data;
using Client.Common.Cache.Permission;
using Client.Common.Telemetering;
using Client.Common.UI;
using Client.Common.UI.Controls.TimeLine;
using Client.Common.UI.Customization;
using Client.Properties;
using Client.Recordings.Data;
using Client.Recordings.SmartSearch;
using Client.Tabs;
using Client.Tabs.Settings;
using Client.Views.Tab.Playback.Settings;

namespace Client.Recordings.Export.Private
{
	/// <summary>
	/// TimelineViewModel is set from outside through its public setter, and most members below use
	/// it without checking for null.
	/// </summary>
	internal class ExportTimelineModule : IExportTimelineModule, ITimelineModule
	{
		/// <summary>
		/// Factory that turns a set of parameters into a request model; it is used for snapshots
		/// and for every request CreateExportRequestModels produces.
		/// </summary>
		private readonly Func<ExportRequestParameters, ExportRequestModel> exportRequestModelProvider;

		private readonly IDispatcherService dispatcherService;

		private readonly IProgressService progressService;

		private readonly IExportTabViewModel exportTabViewModel;

		private readonly IOpenTabService openTabService;

		private readonly ICustomizationClientSettings clientSettings;

		private readonly IRecordingUserSettings recordingUserSettings;

		private readonly IUserPermissionsCacheService userPermissionsCacheService;

		public IDictionary<string, string> FilterTypes { get; } = new Dictionary<string, string>();

		/// <summary>
		/// Delegates to the export tab, so this module and the tab always read and change one
		/// shared collection.
		/// </summary>
		public IConcurrentObservableCollection<ExportRequestModel> Requests => exportTabViewModel.Requests;

		public IConcurrentObservableCollection<MenuItemViewModel> MenuItems { get; }

		public IConcurrentObservableCollection<TimelineIcon> Icons { get; }

		public ICommand OpenExportTabCommand { get; }

		public ICommand ExportButtonCommand { get; }

		public ICommand AddRecordingsToExportListCommand { get; }

		public ICommand AddEventsToExportListCommand { get; }

		public ICommand AddSmartSearchResultsToExportListCommand { get; }

		public ICommand RemoveFromExportListCommand { get; }

		public ICommand ClearExportListCommand { get; }

		public ITimelineViewModel TimelineViewModel { get; set; }

		/// <summary>
		/// Read from settings on each access, so a changed value applies to the next request built;
		/// it is the padding added before and after every requested range.
		/// </summary>
		private int ExtensionTimeInMinutes => clientSettings.ExportRequestExtensionTimeInMinutes;

		public ExportTimelineModule(Func<ExportRequestParameters, ExportRequestModel> exportRequestModelProvider, IDispatcherService dispatcherService, IProgressService progressService, IExportTabViewModel exportTabViewModel, IOpenTabService openTabService, ICustomizationClientSettings clientSettings, IRecordingUserSettings recordingUserSettings, IUserPermissionsCacheService userPermissionsCacheService)
		{
			this.exportRequestModelProvider = exportRequestModelProvider;
			this.dispatcherService = dispatcherService;
			this.progressService = progressService;
			this.exportTabViewModel = exportTabViewModel;
			this.openTabService = openTabService;
			this.clientSettings = clientSettings;
			this.recordingUserSettings = recordingUserSettings;
			this.userPermissionsCacheService = userPermissionsCacheService;
			// Runs the same action as AddRecordingsToExportListCommand, but its guard only checks
			// tab permission and loading state; with a null TimelineViewModel, `?.IsLoading ==
			// false` is false, so the button stays disabled.
			ExportButtonCommand = new RelayCommand(AddRecordingsToExportList, (object _) => openTabService.HasPermissionsToAccess(TabIdentifier.Export) && TimelineViewModel?.IsLoading == false);
			AddRecordingsToExportListCommand = new RelayCommand(AddRecordingsToExportList, CanAddRecordingsToExportList);
			AddEventsToExportListCommand = new RelayCommand(AddEventsToExportList, CanAddEventsToExportList);
			AddSmartSearchResultsToExportListCommand = new RelayCommand(AddSmartSearchResultsToExportList, CanAddSmartSearchResultsToExportList);
			RemoveFromExportListCommand = new RelayCommand(RemoveFromExportList, CanRemoveFromExportList);
			ClearExportListCommand = new RelayCommand(ClearExportList, CanClearExportList);
			// Passes autoNavigate true; the calls made after adding or snapshotting pass only the
			// tab group.
			OpenExportTabCommand = new RelayCommand(() =>
			{
				openTabService.OpenExportTab(autoNavigate: true, TimelineViewModel.TabGroupId);
			});
			Icons = new ConcurrentObservableCollection<TimelineIcon>();
			MenuItems = new ConcurrentObservableCollection<MenuItemViewModel>();
			// The menu is built once here and rebuilt on each permission change after Register
			// subscribes.
			RefreshMenuItems();
		}

		public void Register()
		{
			// Existing requests are drawn as selections first, so that the incremental updates in
			// RecordingsOnCollectionChanged start from a matching state.
			ResetTimelineSelection();
			exportTabViewModel.Requests.CollectionChanged += RecordingsOnCollectionChanged;
			userPermissionsCacheService.TotalPermissionsChanged += OnTotalPermissionsChanged;
		}

		public void Unregister()
		{
			exportTabViewModel.Requests.CollectionChanged -= RecordingsOnCollectionChanged;
			userPermissionsCacheService.TotalPermissionsChanged -= OnTotalPermissionsChanged;
		}

		/// <summary>
		/// A null camera is not exportable; a camera whose privileges prevent export is still
		/// exportable when incident reports are enabled; missing privileges count as exportable.
		/// This predicate filters cameras, recordings and events throughout the module.
		/// </summary>
		public bool IsExportable(CameraModel camera)
		{
			if (camera == null)
			{
				return false;
			}
			if (camera.UserPrivileges?.IsExportPrevented == true)
			{
				return camera.UserPrivileges?.IsIncidentReportEnabled ?? false;
			}
			return true;
		}

		/// <summary>
		/// A snapshot is possible only while the stream graph is not closed.
		/// </summary>
		public bool CanAddSnapshotToExportList(CameraModel camera, IStreamController controller)
		{
			if (camera != null && controller != null)
			{
				return controller.GraphState != Telvonex.MediaEngine.Streaming.Data.FilterGraphState.Closed;
			}
			return false;
		}

		public void AddSnapshotToExportList(CameraModel camera, IStreamController controller, DateTime timeOfSnapshot)
		{
			// Re-checks the CanAddSnapshotToExportList conditions so that a direct call cannot
			// take a snapshot from a closed stream.
			if (camera == null || controller == null || controller.GraphState == Telvonex.MediaEngine.Streaming.Data.FilterGraphState.Closed)
			{
				return;
			}
			// The snapshot is taken synchronously on the calling thread; a non-fatal failure is
			// logged and swallowed, and the export tab is then not opened.
			try
			{
				ExportRequestModel exportRequestModel = exportRequestModelProvider(new ExportRequestParameters(camera, timeOfSnapshot, controller.GetSnapshot()));
				exportTabViewModel.AddExportRequests(new List<ExportRequestModel> { exportRequestModel }, CancellationToken.None);
				openTabService.OpenExportTab(TimelineViewModel.TabGroupId);
			}
			catch (Exception e) when (e.IsNotFatal())
			{
				Log.Warn(e);
			}
		}

		private void OnTotalPermissionsChanged(object sender, EventArgs e)
		{
			RefreshMenuItems();
		}

		private void RefreshMenuItems()
		{
			// Cleared and rebuilt rather than updated in place, so the section's enabled state and
			// its children always follow the current permissions.
			MenuItems.Clear();
			MenuItemViewModel menuItemViewModel = new MenuItemViewModel(Resources.Export, null, null, "export_section")
			{
				IsEnabled = openTabService.HasPermissionsToAccess(TabIdentifier.Export)
			};
			// Without export permission the section is shown disabled and has no child items.
			if (menuItemViewModel.IsEnabled)
			{
				menuItemViewModel.Items.Add(new MenuItemViewModel(Resources.ContextMenuBehavior_AddToExportList, UserInteractionTelemetryResources.ExportAddRecording, AddRecordingsToExportListCommand, null, null, "add_recordings"));
				menuItemViewModel.Items.Add(new MenuItemViewModel(Resources.ContextMenuBehavior_AddToEventRecordingsExportList, UserInteractionTelemetryResources.ExportAddEventRecording, AddEventsToExportListCommand, null, null, "add_events_recordings"));
				menuItemViewModel.Items.Add(new MenuItemViewModel(Resources.ContextMenuBehavior_RemoveFromExportList, UserInteractionTelemetryResources.ExportRemoveRecording, RemoveFromExportListCommand, null, null, "remove_recording"));
				menuItemViewModel.Items.Add(new MenuItemViewModel(Resources.ContextMenuBehavior_ClearExportList, UserInteractionTelemetryResources.ClearExportList, ClearExportListCommand, null, null, "clear_export_list"));
				menuItemViewModel.Items.Add(new MenuItemViewModel(null));
				menuItemViewModel.Items.Add(new MenuItemViewModel(Resources.ContextMenuBehavior_OpenExportTab, UserInteractionTelemetryResources.ExportOpenExport, OpenExportTabCommand, null, null, "open_export"));
			}
			MenuItems.Add(menuItemViewModel);
		}

		/// <summary>
		/// Orders the two markers so that the start is never after the end, whichever marker was
		/// placed first: first 10:05 and second 10:00 give start 10:00 and end 10:05. It returns
		/// true only when both outputs end up non-null, and both stay null when markers are hidden.
		/// </summary>
		private bool TryGetExportMarkerPositions(out DateTime? startMarkerPosition, out DateTime? endMarkerPosition)
		{
			startMarkerPosition = null;
			endMarkerPosition = null;
			if (TimelineViewModel.IsShowingMarkers)
			{
				DateTime? firstMarkerPosition = TimelineViewModel.FirstMarkerPosition;
				DateTime? secondMarkerPosition = TimelineViewModel.SecondMarkerPosition;
				startMarkerPosition = ((firstMarkerPosition <= secondMarkerPosition) ? TimelineViewModel.FirstMarkerPosition : TimelineViewModel.SecondMarkerPosition);
				secondMarkerPosition = TimelineViewModel.SecondMarkerPosition;
				firstMarkerPosition = TimelineViewModel.FirstMarkerPosition;
				endMarkerPosition = ((secondMarkerPosition <= firstMarkerPosition) ? TimelineViewModel.FirstMarkerPosition : TimelineViewModel.SecondMarkerPosition);
			}
			if (startMarkerPosition.HasValue)
			{
				return endMarkerPosition.HasValue;
			}
			return false;
		}

		/// <summary>
		/// Builds and adds requests on a thread-pool task while a progress dialog with cancellation
		/// is shown, then opens the export tab. The returned task goes to CrashOnFaulted and is not
		/// awaited, so the command returns at once.
		/// </summary>
		private void AddToExportList(object parameter = null)
		{
			progressService.ShowProgressWithTelemetryAsync(TimelineViewModel, async delegate(IProgressViewModel progress, CancellationToken ct)
			{
				progress.Title = Resources.Export;
				progress.Message = Resources.ExportCommand_AddingToExportList;
				await Task.Run(delegate
				{
					// Lazy sequences from the Add* methods, such as OfType results, are first
					// enumerated here on the background thread.
					UpdateExportList(parameter, ct);
				}, ct);
				openTabService.OpenExportTab(TimelineViewModel.TabGroupId);
			}, UserInteractionTelemetryResources.AddingRecordingsToExportList).CrashOnFaulted();
		}

		/// <summary>
		/// Normalises the command parameter. A single recording passes as is; any other sequence is
		/// narrowed to its recordings; other non-null types do nothing; null becomes the string
		/// "RecordingModel", which GetExportRequests maps to the recordings of the selected cameras
		/// or of the marker range.
		/// </summary>
		private void AddRecordingsToExportList(object parameter = null)
		{
			if (parameter != null)
			{
				if (!(parameter is RecordingModel))
				{
					if (!(parameter is IEnumerable<object> source))
					{
						return;
					}
					parameter = source.OfType<RecordingModel>();
				}
			}
			else
			{
				parameter = "RecordingModel";
			}
			AddToExportList(parameter);
		}

		/// <summary>
		/// Same normalisation as for recordings but for events; the string "EventModel" makes
		/// GetExportRequests collect events of the selected cameras or of the marker range.
		/// </summary>
		private void AddEventsToExportList(object parameter = null)
		{
			if (parameter != null)
			{
				if (!(parameter is EventModel))
				{
					if (!(parameter is IEnumerable<object> source))
					{
						return;
					}
					parameter = source.OfType<EventModel>();
				}
			}
			else
			{
				parameter = "EventModel";
			}
			AddToExportList(parameter);
		}

		/// <summary>
		/// Same normalisation as the other Add* methods, for smart search results.
		/// </summary>
		private void AddSmartSearchResultsToExportList(object parameter = null)
		{
			if (parameter != null)
			{
				if (!(parameter is SmartSearchResultModel))
				{
					if (!(parameter is IEnumerable<object> source))
					{
						return;
					}
					parameter = source.OfType<SmartSearchResultModel>();
				}
			}
			else
			{
				parameter = "SmartSearchResultModel";
			}
			AddToExportList(parameter);
		}

		/// <summary>
		/// Builds the requests the parameter would add, then removes the matching ones from the
		/// export list on a thread-pool task behind a progress dialog.
		/// </summary>
		private void RemoveFromExportList(object parameter = null)
		{
			progressService.ShowProgressWithTelemetryAsync(TimelineViewModel, delegate(IProgressViewModel progress, CancellationToken ct)
			{
				progress.Title = Resources.Export;
				progress.Message = Resources.ExportCommand_RemovingFromExportList;
				return Task.Run(delegate
				{
					IEnumerable<ExportRequestModel> exportRequests = GetExportRequests(parameter);
					DateTime? startMarkerPosition;
					DateTime? endMarkerPosition;
					// With visible markers and no parameter, removal covers the marker range; any
					// parameter switches to removal at one point in time, even when markers are
					// shown.
					if (TryGetExportMarkerPositions(out startMarkerPosition, out endMarkerPosition) && parameter == null)
					{
						exportTabViewModel.Remove(exportRequests, startMarkerPosition, endMarkerPosition, ct);
					}
					else
					{
						// A parameter comes from a timeline context menu, so the clicked time is
						// used; without one the playhead position is used.
						DateTime? dateTime = ((parameter != null) ? TimelineViewModel.GetDateTimePositionOfContextMenu() : new DateTime?(TimelineViewModel.Position));
						// Tested on the runtime type, so a sequence typed as objects does not
						// count even if it holds only smart search results.
						bool isForSmartSearchRemoval = parameter != null && (parameter is SmartSearchResultModel || parameter is IEnumerable<SmartSearchResultModel>);
						exportTabViewModel.Remove(exportRequests, dateTime, isForSmartSearchRemoval, ct);
					}
				}, ct);
			}, UserInteractionTelemetryResources.RemovingRecordingsFromExportList).CrashOnFaulted();
		}

		private void ClearExportList()
		{
			exportTabViewModel.Clear();
		}

		/// <summary>
		/// Enabled only while the list holds at least one request.
		/// </summary>
		private bool CanClearExportList()
		{
			return Requests.Any();
		}

		/// <summary>
		/// A single recording or null goes to the shared check; a sequence is enabled when any
		/// element qualifies on its own, checked recursively; any other type disables the command.
		/// </summary>
		private bool CanAddRecordingsToExportList(object parameter)
		{
			if (!(parameter is RecordingModel))
			{
				if (!(parameter is IEnumerable<object> source))
				{
					if (parameter == null)
					{
						return CanAddToExportList(parameter);
					}
					return false;
				}
				return source.Any(CanAddRecordingsToExportList);
			}
			return CanAddToExportList(parameter);
		}

		/// <summary>
		/// Like the recordings check, but with no parameter at least one exportable event must
		/// exist, inside the marker range when markers are shown or else on the current cameras,
		/// before the shared check runs.
		/// </summary>
		private bool CanAddEventsToExportList(object parameter)
		{
			DateTime? startMarkerPosition = null;
			DateTime? endMarkerPosition = null;
			// Guarded here because this runs before CanAddToExportList's own null check.
			bool hasExportMarkers = TimelineViewModel != null && TryGetExportMarkerPositions(out startMarkerPosition, out endMarkerPosition);
			if (!(parameter is EventModel))
			{
				if (!(parameter is IEnumerable<object> source))
				{
					if (parameter == null)
					{
						if (hasExportMarkers)
						{
							if (TimelineViewModel.GetEventsInsideTimeRange(startMarkerPosition.Value, endMarkerPosition.Value, GetSelectedCameras(), IsExportable, true).Any())
							{
								return CanAddToExportList(parameter);
							}
							return false;
						}
						if (GetCurrentCameraEvents().Any())
						{
							return CanAddToExportList(parameter);
						}
						return false;
					}
					return false;
				}
				return source.Any(CanAddEventsToExportList);
			}
			return CanAddToExportList(parameter);
		}

		private bool CanAddSmartSearchResultsToExportList(object parameter)
		{
			if (!(parameter is SmartSearchResultModel))
			{
				if (!(parameter is IEnumerable<object> source))
				{
					if (parameter == null)
					{
						return CanAddToExportList(parameter);
					}
					return false;
				}
				return source.Any(CanAddSmartSearchResultsToExportList);
			}
			return CanAddToExportList(parameter);
		}

		/// <summary>
		/// Disabled while no timeline is attached or it is loading. For a single item, when a
		/// context-menu time exists the item qualifies only if that time lies within the markers,
		/// judged by ExportHelper.IsWithin; without one, recordings and events must overlap an
		/// exportable recording and smart search results need only an exportable camera.
		/// </summary>
		private bool CanAddToExportList(object parameter)
		{
			if (TimelineViewModel == null || TimelineViewModel.IsLoading)
			{
				return false;
			}
			DateTime? dateTimePositionOfContextMenu = TimelineViewModel.GetDateTimePositionOfContextMenu();
			bool hasExportMarkers = TryGetExportMarkerPositions(out var startMarkerPosition, out var endMarkerPosition);
			if (parameter is RecordingModel recordingModel)
			{
				if (!dateTimePositionOfContextMenu.HasValue)
				{
					return CanAddRecordingToExportList(recordingModel, startMarkerPosition, endMarkerPosition);
				}
				return ExportHelper.IsWithin(dateTimePositionOfContextMenu.GetValueOrDefault(), startMarkerPosition, endMarkerPosition);
			}
			if (parameter is EventModel eventModel)
			{
				if (!dateTimePositionOfContextMenu.HasValue)
				{
					return CanAddEventToExportList(eventModel, startMarkerPosition, endMarkerPosition);
				}
				return ExportHelper.IsWithin(dateTimePositionOfContextMenu.GetValueOrDefault(), startMarkerPosition, endMarkerPosition);
			}
			if (parameter is SmartSearchResultModel smartSearchResultModel)
			{
				if (!dateTimePositionOfContextMenu.HasValue)
				{
					return IsExportable(smartSearchResultModel.Camera);
				}
				return ExportHelper.IsWithin(dateTimePositionOfContextMenu.GetValueOrDefault(), startMarkerPosition, endMarkerPosition);
			}
			// Any element of a sequence that qualifies enables the command.
			if (parameter is IEnumerable<object> source)
			{
				return source.Any(CanAddToExportList);
			}
			// With no parameter, any exportable recording on the selected cameras inside the
			// markers is enough; without markers, any visible recording of the current cameras.
			if (parameter == null)
			{
				if (hasExportMarkers)
				{
					return TimelineViewModel.GetRecordingsInsideTimeRange(startMarkerPosition.Value, endMarkerPosition.Value, GetSelectedCameras(), IsExportable).Any();
				}
				return GetCurrentCameraRecordings().Any();
			}
			return false;
		}

		/// <summary>
		/// Resolves the recording through GetRealRecordingModel, narrows its in-page span with the
		/// markers through ExportHelper.MaxOf and MinOf, and needs at least one non-hidden
		/// recording on an exportable camera in that range.
		/// </summary>
		private bool CanAddRecordingToExportList(RecordingModel recordingModel, DateTime? startMarkerPosition, DateTime? endMarkerPosition)
		{
			RecordingModel realRecordingModel = TimelineViewModel.GetRealRecordingModel(recordingModel, startMarkerPosition, endMarkerPosition);
			return TimelineViewModel.GetRecordingsInsideTimeRange(ExportHelper.MaxOf(realRecordingModel.StartInPage, startMarkerPosition), ExportHelper.MinOf(realRecordingModel.EndInPage, endMarkerPosition), new List<CameraModel> { recordingModel.Camera }, IsExportable).Any((RecordingModel r) => IsExportable(r.Camera) && !r.IsHidden);
		}

		/// <summary>
		/// Same as the recording check, but hidden recordings are not excluded, and the camera
		/// comes from the resolved event rather than the one passed in.
		/// </summary>
		private bool CanAddEventToExportList(EventModel eventModel, DateTime? startMarkerPosition, DateTime? endMarkerPosition)
		{
			EventModel realEventModel = TimelineViewModel.GetRealEventModel(eventModel, startMarkerPosition, endMarkerPosition);
			return TimelineViewModel.GetRecordingsInsideTimeRange(ExportHelper.MaxOf(realEventModel.StartInPage, startMarkerPosition), ExportHelper.MinOf(realEventModel.EndInPage, endMarkerPosition), new List<CameraModel> { realEventModel.Camera }, IsExportable).Any((RecordingModel recording) => IsExportable(recording.Camera));
		}

		/// <summary>
		/// Unlike the add checks, loading does not disable removal. A recording needs a request
		/// covering it at the context-menu time; a smart search result uses its own
		/// IsIncludedInExportList flag; an event always returns false.
		/// </summary>
		private bool CanRemoveFromExportList(object parameter)
		{
			if (TimelineViewModel == null)
			{
				return false;
			}
			DateTime? dateTimePositionOfContextMenu = TimelineViewModel.GetDateTimePositionOfContextMenu();
			bool hasExportMarkers = TryGetExportMarkerPositions(out var startMarkerPosition, out var endMarkerPosition);
			if (parameter is RecordingModel recordingModel)
			{
				return CanRemoveRecordingFromExportList(recordingModel, dateTimePositionOfContextMenu, startMarkerPosition, endMarkerPosition);
			}
			if (parameter is SmartSearchResultModel smartSearchResultModel)
			{
				return smartSearchResultModel.IsIncludedInExportList;
			}
			if (parameter is IEnumerable<object> source)
			{
				return source.Any(CanRemoveFromExportList);
			}
			if (parameter == null)
			{
				// With markers, removal is enabled when any recording in the marker range is
				// matched by some request according to ExportHelper.IsSameOrLarger.
				if (hasExportMarkers)
				{
					return TimelineViewModel.GetRecordingsInsideTimeRange(startMarkerPosition.Value, endMarkerPosition.Value, GetSelectedCameras(), IsExportable).Any((RecordingModel recording) => exportTabViewModel.Requests.Any((ExportRequestModel request) => ExportHelper.IsSameOrLarger(request, recording, startMarkerPosition, endMarkerPosition)));
				}
				// Without markers, the playhead position is the point a request must span.
				return GetCurrentCameraRecordings().Any((RecordingModel recording) => CanRemoveRecordingFromExportList(recording, TimelineViewModel.Position, null, null));
			}
			return false;
		}

		/// <summary>
		/// Without a position nothing can be removed. Otherwise a request must match the resolved
		/// recording by IsSameOrLarger and its Start..End must contain the position; lifted
		/// comparisons make a request with no End never match.
		/// </summary>
		private bool CanRemoveRecordingFromExportList(RecordingModel recordingModel, DateTime? removeAtPosition, DateTime? startMarkerPosition, DateTime? endMarkerPosition)
		{
			if (!removeAtPosition.HasValue)
			{
				return false;
			}
			RecordingModel realRecording = TimelineViewModel.GetRealRecordingModel(recordingModel, startMarkerPosition, endMarkerPosition);
			return exportTabViewModel.Requests.Any((ExportRequestModel r) => ExportHelper.IsSameOrLarger(r, realRecording, startMarkerPosition, endMarkerPosition) && r != null && r.Start <= removeAtPosition && removeAtPosition <= r.End);
		}

		/// <summary>
		/// Maps any supported parameter to request models and is used for both adding and removing.
		/// Sequences recurse per element, and the string markers set by the Add* methods select
		/// whole-camera collections.
		/// </summary>
		private IEnumerable<ExportRequestModel> GetExportRequests(object parameter)
		{
			bool hasExportMarkers = TryGetExportMarkerPositions(out var startMarkerPosition, out var endMarkerPosition);
			if (parameter is RecordingModel recordingModel)
			{
				if (hasExportMarkers)
				{
					Log.Debug("Adding recording to export using export markers");
					// With markers a recording contributes the whole marker range of its camera,
					// not only its own span.
					return CreateExportRequestModels(startMarkerPosition.Value, endMarkerPosition.Value, new List<CameraModel> { recordingModel.Camera });
				}
				Log.Debug("Adding recording to export");
				return ConvertToExportRequestModel(recordingModel);
			}
			if (parameter is EventModel eventModel)
			{
				if (hasExportMarkers)
				{
					Log.Debug("Adding recordings from event to export using export markers");
					// Each event on the clicked event's camera inside the markers becomes requests
					// clipped to the markers.
					return TimelineViewModel.GetEventsInsideTimeRange(startMarkerPosition.Value, endMarkerPosition.Value, new List<CameraModel> { eventModel.Camera }, IsExportable, true).SelectMany((EventModel e) => ConvertToExportRequestModel(e, startMarkerPosition, endMarkerPosition));
				}
				Log.Debug("Adding recordings from event to export");
				return ConvertToExportRequestModel(eventModel);
			}
			if (parameter is SmartSearchResultModel smartSearchResultModel)
			{
				Log.Debug("Adding recordings from smart search result to export");
				return CreateExportRequestModels(smartSearchResultModel.Start, smartSearchResultModel.End, new List<CameraModel> { smartSearchResultModel.Camera });
			}
			if (parameter is IEnumerable<object> source)
			{
				Log.Debug("Adding multiple entities to export");
				// Duplicates produced by overlapping elements are removed with Distinct.
				return source.SelectMany(GetExportRequests).Distinct();
			}
			// A string reaches this point because it is an IEnumerable of char, a value type, so
			// it does not match IEnumerable<object> above.
			if (parameter == null || (parameter as string) == "RecordingModel")
			{
				if (hasExportMarkers)
				{
					Log.Debug("Adding recordings from the selected cameras to export using export markers");
					return CreateExportRequestModels(startMarkerPosition.Value, endMarkerPosition.Value, GetSelectedCameras());
				}
				Log.Debug("Adding recordings from the selected cameras");
				// Recurses through the sequence branch, so each recording is converted on its own
				// and the results are de-duplicated.
				return GetExportRequests(GetCurrentCameraRecordings());
			}
			if ((parameter as string) == "EventModel")
			{
				if (hasExportMarkers)
				{
					Log.Debug("Adding recordings from events from the selected cameras using export markers");
					return TimelineViewModel.GetEventsInsideTimeRange(startMarkerPosition.Value, endMarkerPosition.Value, GetSelectedCameras(), IsExportable, true).SelectMany((EventModel e) => ConvertToExportRequestModel(e, startMarkerPosition, endMarkerPosition));
				}
				Log.Debug("Adding recordings from events from the selected cameras");
				return GetExportRequests(GetCurrentCameraEvents());
			}
			return new List<ExportRequestModel>();
		}

		/// <summary>
		/// Hidden recordings give no requests; the recording is resolved with no marker bounds and
		/// exported over its in-page span.
		/// </summary>
		private IEnumerable<ExportRequestModel> ConvertToExportRequestModel(RecordingModel recordingModel)
		{
			if (recordingModel.IsHidden)
			{
				return Enumerable.Empty<ExportRequestModel>();
			}
			RecordingModel realRecordingModel = TimelineViewModel.GetRealRecordingModel(recordingModel, null, null);
			return CreateExportRequestModels(realRecordingModel.StartInPage, realRecordingModel.EndInPage, new List<CameraModel> { realRecordingModel.Camera });
		}

		/// <summary>
		/// The event is resolved and clipped to the optional markers; without markers it is
		/// exported over its in-page span.
		/// </summary>
		private IEnumerable<ExportRequestModel> ConvertToExportRequestModel(EventModel eventModel, DateTime? startMarkerPosition = null, DateTime? endMarkerPosition = null)
		{
			EventModel realEventModel = TimelineViewModel.GetRealEventModel(eventModel, startMarkerPosition, endMarkerPosition);
			return CreateExportRequestModels(ExportHelper.MaxOf(realEventModel.StartInPage, startMarkerPosition), ExportHelper.MinOf(realEventModel.EndInPage, endMarkerPosition), new List<CameraModel> { realEventModel.Camera });
		}

		private void UpdateExportList(object parameter, CancellationToken ct)
		{
			exportTabViewModel.AddExportRequests(GetExportRequests(parameter), ct);
		}

		/// <summary>
		/// Uses the selected cameras, or every camera when none is selected. It keeps exportable
		/// cameras that have recordings, flattens them and drops hidden recordings; the result is
		/// lazy and is evaluated each time it is enumerated.
		/// </summary>
		private IEnumerable<RecordingModel> GetCurrentCameraRecordings()
		{
			if (TimelineViewModel?.Cameras == null)
			{
				return new List<RecordingModel>();
			}
			// SelectedCameras is read without a null check; only Cameras is guarded above.
			IList<CameraModel> selectedCameras = (TimelineViewModel.SelectedCameras.Any() ? TimelineViewModel.SelectedCameras.ToList() : TimelineViewModel.Cameras.ToList());
			return TimelineViewModel.CurrentRecordings.Where((KeyValuePair<CameraModel, IReadOnlyList<RecordingModel>> p) => selectedCameras.Contains(p.Key) && p.Value.Any()).Where((KeyValuePair<CameraModel, IReadOnlyList<RecordingModel>> p) => IsExportable(p.Key)).SelectMany((KeyValuePair<CameraModel, IReadOnlyList<RecordingModel>> r) => r.Value)
				.Where((RecordingModel r) => !r.IsHidden);
		}

		/// <summary>
		/// Same selected-or-all fallback, filtered by IsExportable and copied into a list; a null
		/// Cameras gives an empty list.
		/// </summary>
		private IReadOnlyList<CameraModel> GetSelectedCameras()
		{
			IReadOnlyList<CameraModel> source = ((!TimelineViewModel.SelectedCameras.Any()) ? (TimelineViewModel.Cameras ?? new List<CameraModel>()) : TimelineViewModel.SelectedCameras.ToList().ToReadOnly());
			return (from c in source
				where IsExportable(c)
				select c).ToList();
		}

		/// <summary>
		/// Pads the range by ExtensionTimeInMinutes on each side; with 2 minutes, 10:00–10:10
		/// becomes 09:58–10:12. Events, visible recordings and icons are gathered over the padded
		/// range, and ExportHelper turns them and both ranges into request parameters.
		/// </summary>
		private IEnumerable<ExportRequestModel> CreateExportRequestModels(DateTime requestStart, DateTime requestEnd, IEnumerable<CameraModel> cameraModels)
		{
			DateTime extendedRequestStart = requestStart.Subtract(TimeSpan.FromMinutes(ExtensionTimeInMinutes));
			DateTime extendedRequestEnd = requestEnd.Add(TimeSpan.FromMinutes(ExtensionTimeInMinutes));
			// Lazy, so the camera filter runs again on each use below, including once per icon.
			IEnumerable<CameraModel> exportableCameraModels = cameraModels.Where(IsExportable);
			List<EventModel> eventModels = TimelineViewModel.GetEventsInsideTimeRange(extendedRequestStart, extendedRequestEnd, exportableCameraModels, IsExportable, false).Distinct().ToList();
			// Recordings are resolved within the padded range before de-duplication.
			List<RecordingModel> recordingModels = (from recording in TimelineViewModel.GetRecordingsInsideTimeRange(extendedRequestStart, extendedRequestEnd, exportableCameraModels, IsExportable)
				where !recording.IsHidden
				select recording).Select((RecordingModel recording) => TimelineViewModel.GetRealRecordingModel(recording, extendedRequestStart, extendedRequestEnd)).Distinct().ToList();
			// Icons are kept only when the user's timeline filter does not hide their type, their
			// camera's database id matches an exportable camera, and they fall inside the padded
			// range.
			List<TimelineIcon> icons = (from i in TimelineViewModel.Icons.Where((TimelineIcon i) => !recordingUserSettings.TimelineFilter.Contains(i.FilterType))
				where exportableCameraModels.Any((CameraModel c) => c.Id == i.CameraId?.DatabaseId)
				where ExportRequestHelper.IsInsideRange(i, extendedRequestStart, extendedRequestEnd)
				select i).ToList();
			// The final projection is lazy, so each enumeration calls the provider again and
			// creates new models.
			return from p in ExportHelper.CreateExportRequestParameters(requestStart, requestEnd, extendedRequestStart, extendedRequestEnd, TimelineViewModel.EndDate, eventModels, recordingModels, icons)
				select exportRequestModelProvider(p);
		}

		/// <summary>
		/// Rebuilds every selection from scratch: one per non-snapshot request that has an end.
		/// Unsubscribing before subscribing keeps at most one change handler per request when this
		/// runs repeatedly.
		/// </summary>
		private void ResetTimelineSelection()
		{
			TimelineViewModel.ClearSelections();
			foreach (ExportRequestModel item in exportTabViewModel.Requests.Where((ExportRequestModel r) => !r.IsSnapshot))
			{
				if (item.End.HasValue)
				{
					item.PropertyChanged -= OnExportRequestModelChanged;
					item.PropertyChanged += OnExportRequestModelChanged;
					TimelineViewModel.AddSelection(item.Camera, item.EventType, item.Start, item.End.Value);
				}
			}
		}

		/// <summary>
		/// Add and Remove update only the affected selections and handlers; every other action,
		/// such as Reset, Replace or Move, rebuilds everything through ResetTimelineSelection.
		/// </summary>
		private void RecordingsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
			case NotifyCollectionChangedAction.Add:
			{
				foreach (ExportRequestModel newItem in from r in e.NewItems.Cast<ExportRequestModel>()
					where !r.IsSnapshot
					select r)
				{
					// A request with no End at add time gets neither a selection nor a change
					// handler.
					if (newItem.End.HasValue)
					{
						newItem.PropertyChanged += OnExportRequestModelChanged;
						TimelineViewModel.AddSelection(newItem.Camera, newItem.EventType, newItem.Start, newItem.End.Value);
					}
				}
				break;
			}
			case NotifyCollectionChangedAction.Remove:
			{
				foreach (ExportRequestModel oldItem in from r in e.OldItems.Cast<ExportRequestModel>()
					where !r.IsSnapshot
					select r)
				{
					if (oldItem.End.HasValue)
					{
						oldItem.PropertyChanged -= OnExportRequestModelChanged;
						TimelineViewModel.RemoveSelection(oldItem.Camera, oldItem.EventType, oldItem.Start, oldItem.End.Value);
					}
				}
				break;
			}
			default:
				ResetTimelineSelection();
				break;
			}
			// The redraw is posted to the UI thread instead of being called directly.
			dispatcherService.BeginDispatchOnUIThread(TimelineViewModel.InvalidateVisual);
		}

		/// <summary>
		/// Only Start or End changes move a selection. The old selection is removed using OldStart
		/// and OldEnd, then the new one is added; this relies on End and OldEnd having values, and
		/// the handler is attached only to requests that had an End.
		/// </summary>
		private void OnExportRequestModelChanged(object sender, PropertyChangedEventArgs e)
		{
			if ((e.PropertyName != "Start" && e.PropertyName != "End") || !(sender is ExportRequestModel exportRequestModel))
			{
				return;
			}
			TimelineViewModel.RemoveSelection(exportRequestModel.Camera, exportRequestModel.EventType, exportRequestModel.OldStart, exportRequestModel.OldEnd.Value);
			TimelineViewModel.AddSelection(exportRequestModel.Camera, exportRequestModel.EventType, exportRequestModel.Start, exportRequestModel.End.Value);
			dispatcherService.BeginDispatchOnUIThread(TimelineViewModel.InvalidateVisual);
		}

		/// <summary>
		/// Event version of GetCurrentCameraRecordings: the same camera fallback and exportability
		/// filter, without any hidden-item filter.
		/// </summary>
		private IEnumerable<EventModel> GetCurrentCameraEvents()
		{
			if (TimelineViewModel?.Cameras == null)
			{
				return new List<EventModel>();
			}
			IList<CameraModel> selectedCameras = (TimelineViewModel.SelectedCameras.Any() ? TimelineViewModel.SelectedCameras.ToList() : TimelineViewModel.Cameras.ToList());
			return TimelineViewModel.CurrentEvents.Where((KeyValuePair<CameraModel, IReadOnlyList<EventModel>> p) => selectedCameras.Contains(p.Key) && p.Value.Any()).Where((KeyValuePair<CameraModel, IReadOnlyList<EventModel>> p) => IsExportable(p.Key)).SelectMany((KeyValuePair<CameraModel, IReadOnlyList<EventModel>> r) => r.Value);
		}
	}
}
